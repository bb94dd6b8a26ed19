/*
 * The integer values are stored in version-2 license text; Empty is the unset default.
 */
namespace ATC4DCS_License
{
    public enum BRAMERO_SKU
    {
        Empty =0,

        CommunicationServer = 1,
        DCSradioClient = 2,
        AudioRecorder = 3,
        ATCServer = 4,
        AirspaceDesigner = 5,
        DISgateway = 6
    }
}
