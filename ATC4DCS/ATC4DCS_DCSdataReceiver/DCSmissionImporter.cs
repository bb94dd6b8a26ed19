/*
 * Reads a DCS mission archive: the constructor checks that the file exists, opens it as a zip and
 * reads the entry named mission as text. That text is then deserialized as JSON into Mission, and
 * any failure surfaces as an exception from the constructor.
 */
using System.IO.Compression;
using System.Text.Json;


namespace ATC4DCS_DCSdataReceiver
{
    using ATC4DCS_Common;
    using ATC4DCS_GeoTools;

    public class DCSmissionImporter
    {
       
        public ATC4DCS_Common.Mission Mission
        {
            get;
            set;
        }

        /// <summary>
        /// Starts empty, and no code in this class fills it.
        /// </summary>
        public List<ComplexShape> ComplexShapes
        {
            get;
            private set;
        }

        public DCSmissionImporter(string missionFilePath)
        {
            if (!File.Exists(missionFilePath))
                throw new FileNotFoundException("Mission file not found.", missionFilePath);

            this.ComplexShapes = new List<ComplexShape>();
            ExtractMissionData(missionFilePath);
        }

        private void ExtractMissionData(string path)
        {
            using (ZipArchive archive = ZipFile.OpenRead(path))
            {
                var missionFile = archive.GetEntry("mission");
                if (missionFile == null)
                    throw new InvalidOperationException("Mission file does not contain a 'mission' entry.");

                string content;
                using (StreamReader reader = new StreamReader(missionFile.Open()))
                {
                    content = reader.ReadToEnd();
                }
                
                // The archive is closed when the using block ends, after the entry has been read.
                this.Mission = JsonSerializer.Deserialize<Mission>(content);
                
            }
        }
    }
}
