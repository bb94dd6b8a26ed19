// Stand-in for NAudio.Lame's LameMP3FileWriter, whose package is not served here. AudioFeeder only
// stores the writer it is given and hands it back through Recorder, so the type alone is enough.
namespace NAudio.Lame
{
    public class LameMP3FileWriter
    {
    }
}
