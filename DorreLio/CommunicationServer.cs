/*
 * Keeps a list of server entries and stores it as indented JSON in a per-application folder under
 * the user's Documents. Load reads that file and, on any read or parse failure, falls back to a
 * new empty list that it tries to write back before returning it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace DorreLio
{
    /// <summary>
    /// Plain record of one entry; all three values are kept as text, so nothing here checks that
    /// the port is numeric.
    /// </summary>
    public class CommunicationServer
    {
        public CommunicationServer() { }

        public string Name { get; set; }
        public string IPAddress { get; set; }
        public string Port { get; set; }
    }

    public class CommunicationServers : List<CommunicationServer>
    {
        private const string FILENAME = "\\CommunicationServers.cfg";
        private static string DATA_DIRECTORY = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Seldezo\\" + System.Reflection.Assembly.GetEntryAssembly().FullName.Split(',')[0];

        public void Save()
        {
            Directory.CreateDirectory(DATA_DIRECTORY);
            File.WriteAllText(DATA_DIRECTORY + FILENAME,
                JsonSerializer.Serialize(this,
                    new JsonSerializerOptions() { WriteIndented = true, IncludeFields = true }));
        }

        public static CommunicationServers Load()
        {
            CommunicationServers ret = null;
            try
            {
                ret = JsonSerializer.Deserialize<CommunicationServers>(File.ReadAllText(DATA_DIRECTORY + FILENAME),
                    new JsonSerializerOptions() { IncludeFields = true });
            }
            catch (System.Exception)
            {
                try
                {
                    ret = new CommunicationServers();
                    ret.Save();
                }
                catch (System.Exception)
                {
                    ATC4DCS_Common.Logger.getInstance().Log(ATC4DCS_Common.LogType.WARNING, "Could not load an existing radio profiles nor save a new configuration with default values");
                }
                ATC4DCS_Common.Logger.getInstance().Log(ATC4DCS_Common.LogType.WARNING, "Could not load " + DATA_DIRECTORY + FILENAME + ". Created and loaded a new file with default values");
            }
            return ret;

        }
    }
}
