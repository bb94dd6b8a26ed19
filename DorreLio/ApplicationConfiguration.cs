namespace DorreLio
{
    /// <summary>
    /// The start-up settings that .NET 6 and later generate under this name; net48 needs them
    /// written out.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
