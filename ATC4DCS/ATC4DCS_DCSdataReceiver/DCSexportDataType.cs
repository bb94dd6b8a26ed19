/*
 * Numbers each message kind in the export stream. The container writes this value as a 32-bit
 * integer right after the payload size, so the numbers must match the stream's producer.
 */
namespace ATC4DCS_DCSdataReceiver
{
    public enum DCSexportDataType
    { 
        Control_CONNECT = 0,
        Control_DISCONNECT = 1,
        TextMessage = 2,
        IFF_MODE_A = 3,
        IFF_MODE_C = 4,
        IFF_MODE_S = 5,
        COCKPIT_CONTROLS = 6,
        RADIO_SETTINGS = 7,
        Control_PLAYERSTART = 8,
        Control_PLAYERSTOP = 9,
        Control_TimeCoordination = 10,
        Control_ServerPause = 11,
        Control_ServerResume = 12, 
        Control_ServerStop = 13,
        CLIENT_HOOK_CONNECT = 14,
        CLIENT_HOOK_DISCONNECT = 15,
        CLIENT_HOOK_SLOT_INFO = 16,
        NoLOSCallsigns = 17,
        EngineInfo = 18,
        MissionNameAndTheatre = 19,
        MissionWeather = 20
    }
}
