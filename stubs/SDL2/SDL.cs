// Stand-in for the SDL2-CS binding (namespace SDL2, class SDL), whose served package is net6-only. Only
// the members Main.cs and RadioControls.cs call, with SDL2-CS's names and SDL2's values and layouts,
// imported from Debian's libSDL2-2.0.so.0.
using System.Runtime.InteropServices;
using System.Text;

namespace SDL2
{
    public static class SDL
    {
        /// <summary>
        /// SDL2-CS binds the library by the name "SDL2"; this stub binds Debian's full file name
        /// instead, so it loads only where that file is found.
        /// </summary>
        private const string nativeLibName = "libSDL2-2.0.so.0";

        public const uint SDL_INIT_JOYSTICK = 0x00000200;

        /// <summary>
        /// SDL2-CS's enum names every SDL event type; this stub has just these three, so other
        /// polled events show up as unnamed numbers.
        /// </summary>
        public enum SDL_EventType : uint
        {
            SDL_JOYHATMOTION = 0x602,
            SDL_JOYBUTTONDOWN = 0x603,
            SDL_JOYBUTTONUP = 0x604,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SDL_JoyHatEvent
        {
            public SDL_EventType type;
            public uint timestamp;
            public int which;
            public byte hat;
            public byte hatValue;
            public byte padding1;
            public byte padding2;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SDL_JoyButtonEvent
        {
            public SDL_EventType type;
            public uint timestamp;
            public int which;
            public byte button;
            public byte state;
            public byte padding1;
            public byte padding2;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SDL_JoyDeviceEvent
        {
            public SDL_EventType type;
            public uint timestamp;
            public int which;
        }

        /// <summary>SDL2's 56-byte union: every member starts at offset 0.</summary>
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        public struct SDL_Event
        {
            [FieldOffset(0)] public SDL_EventType type;
            [FieldOffset(0)] public SDL_JoyHatEvent jhat;
            [FieldOffset(0)] public SDL_JoyButtonEvent jbutton;
            [FieldOffset(0)] public SDL_JoyDeviceEvent jdevice;
        }

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_Init(uint flags);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_Quit();

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_Delay(uint ms);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_PollEvent(out SDL_Event _event);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SDL_NumJoysticks();

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SDL_JoystickOpen(int device_index);

        [DllImport(nativeLibName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_JoystickClose(IntPtr joystick);

        [DllImport(nativeLibName, EntryPoint = "SDL_JoystickNameForIndex", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr INTERNAL_SDL_JoystickNameForIndex(int device_index);

        /// <summary>The name as SDL gives it (UTF-8, owned by SDL), or null for no joystick at that index.</summary>
        public static string? SDL_JoystickNameForIndex(int device_index)
        {
            IntPtr name = INTERNAL_SDL_JoystickNameForIndex(device_index);
            if (name == IntPtr.Zero)
                return null;
            int length = 0;
            while (Marshal.ReadByte(name, length) != 0)
                length++;
            byte[] bytes = new byte[length];
            Marshal.Copy(name, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
