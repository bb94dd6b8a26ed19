/*
 * Installs bundled Lua scripts from the application's current working directory into a DCS Saved
 * Games folder, for either a client or a dedicated server. Each public entry point first tries a
 * default folder under the user profile and, if it is absent, asks the user to pick one with a
 * folder dialog. The client path copies scripts into Scripts\BRAMERO and Scripts\Hooks and then
 * makes Scripts\Export.lua load the export script; the server path only copies files. Methods that
 * touch the file system or UI catch exceptions, log only the message and report failure as false
 * instead of throwing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ATC4DCS_Common;

namespace ATC4DCS_ScriptInstaller
{
    /// <summary>
    /// All members are static and no state is kept between calls, so the public methods can be
    /// called repeatedly and in any order.
    /// </summary>
    public class ScriptInstaller
    {
        /// <summary>
        /// customFolder works both ways: on entry "" means the default Saved Games\DCS folder,
        /// otherwise the given path is tried. On exit it is left unchanged when the tried folder
        /// exists (even if the install then fails), set to the dialog's selection, or reset to ""
        /// on cancel or exception. Returns true only if both the copy and the Export.lua update
        /// succeed.
        /// </summary>
        public static bool InstallClientScripts(ref string customFolder)
        {

            try
            {
                string DCSHome = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // The path is joined with backslashes, so it has the Windows form, e.g.
                // C:\Users\<user>\Saved Games.
                DCSHome = DCSHome + @"\Saved Games";

                string expectedDCSpath = DCSHome + @"\DCS";
                // A null customFolder throws here; the catch then logs it and resets the folder to
                // "".
                if (!customFolder.Equals(""))
                {
                    expectedDCSpath = customFolder;
                }

                string startFolder = "";
                // If a custom folder is given but missing, the dialog starts at Saved Games rather
                // than at that folder.
                if (System.IO.Directory.Exists(expectedDCSpath))
                {
                    return DoInstallClientScripts(expectedDCSpath);
                }

                startFolder = DCSHome;
                // The message box and dialog are modal and block the caller until the user
                // responds.
                MessageBox.Show("Please select the DCS folder in your Saved Games folder in the next screen, because the application cannot find the folder.", "Question", MessageBoxButtons.OK, MessageBoxIcon.Question);
                FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
                folderBrowserDialog1.SelectedPath = startFolder;
                folderBrowserDialog1.Description = "Select the DCS folder";
                // The chosen folder is not checked to be a DCS folder; the Scripts subfolders are
                // created under whatever is picked.
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    string selectedPath = folderBrowserDialog1.SelectedPath.Replace("\\", "\\");
                    customFolder = folderBrowserDialog1.SelectedPath.Replace("\\", "\\");
                    return DoInstallClientScripts(selectedPath);
                }
                else
                {
                    customFolder = "";
                    return false;
                }

            }
            catch (Exception x)
            {
                Logger.getInstance().Log(LogType.ERROR, x.Message);
            }

           
            // Reached only after an exception, since every path inside the try returns.
            customFolder = "";
            return false;
        }

        private static bool DoInstallClientScripts(string expectedDCSpath)
        {
            // The non-short-circuit & runs UpdateExportLua even when copying failed, so Export.lua
            // is still patched; the result is true only if both return true.
            return CopyClientScripts(expectedDCSpath) & UpdateExportLua(expectedDCSpath);
        }

        /// <summary>
        /// Ensures Export.lua under Scripts contains the loader line, creating the file if needed
        /// and never removing existing lines.
        /// </summary>
        private static bool UpdateExportLua(string expectedDCSpath)
        {
            try
            {
                // The exact text is what the Contains check looks for, so changing it makes the
                // next run append a second line instead of recognising the one already written.
                string content = "local ARESlfs=require('lfs');dofile(ARESlfs.writedir()..'Scripts/BRAMERO/BRAMERO_export.lua')";
                string filename = @"\Scripts\Export.lua";
    
                // Scripts is expected to exist here; CopyClientScripts creates it first through
                // the & order in DoInstallClientScripts.
                if (!System.IO.File.Exists(expectedDCSpath + filename))
                {
                    //File does not exist, just create one
                    System.IO.StreamWriter outputFile = new System.IO.StreamWriter(expectedDCSpath + filename);
                    outputFile.WriteLine(content);
                    outputFile.Close();
                }
                else
                {
                    //File exists, we have anything already, so only add if not existing without clearing all others
                    System.IO.StreamReader sr = new System.IO.StreamReader(expectedDCSpath + filename);
                    // The whole file is read and later rewritten, so other tools' lines are kept
                    // in their original order.
                    string s = sr.ReadToEnd();
                    sr.Close();
                    
                    // Makes repeated installs add nothing: once the line is present anywhere in
                    // the file, the file is left untouched.
                    if (!s.Contains(content))
                    {
                        s = s + "\n" + content; //add to the end, which is vital for compatibility with hoggit, tacview, etc.

                        // This StreamWriter overload truncates, and WriteLine adds a trailing
                        // newline after the combined text.
                        System.IO.StreamWriter outputFile = new System.IO.StreamWriter(expectedDCSpath + filename);
                        outputFile.WriteLine(s);
                        outputFile.Close();

                    }
     
                }
                return true;
            }
            catch (Exception x)
            {
                Logger.getInstance().Log(LogType.ERROR, x.Message);
            }

            return false;
        }

        /// <summary>
        /// Copies the client scripts, overwriting earlier copies; the first missing source file
        /// throws, and files copied before it stay in place while the method returns false.
        /// </summary>
        private static bool CopyClientScripts(string targetPath)
        {

        

         

            try
            {
                // The source depends on the working directory, not on where the executable lives,
                // so launching from another directory makes every copy fail.
                string sourcePath = Environment.CurrentDirectory + @"\Client Scripts\";
                string targetScriptsPath = targetPath + @"\Scripts";

                string BRAMERO = @"\BRAMERO";
                string hooks = @"\Hooks";

                // Create folder
                System.IO.Directory.CreateDirectory(targetScriptsPath + BRAMERO);

                string fileName = @"\BRAMERO_export.lua";
                // Overwrite is true, so reinstalling replaces previously deployed versions.
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);

                fileName = @"\connectDCS.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);

                fileName = @"\BRAMERO_serialization.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);
                
                fileName = @"\F16export.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);
                
                fileName = @"\CH_47Fexport.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);
                
                fileName = @"\AH_64Dexport.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);

                fileName = @"\BRAMERO_clientHook.lua";
                // This hook goes to Scripts\Hooks, not Scripts\BRAMERO; the folder is created first,
                // as DCS does not always have one.
                System.IO.Directory.CreateDirectory(targetScriptsPath + hooks);
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + hooks + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + hooks + fileName);

                // Copied after the hook, so a failure on any earlier file leaves this one
                // undeployed.
                fileName = @"\FA_18C_export.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);


                return true;

            }
            catch (Exception x)
            {
                Logger.getInstance().Log(LogType.ERROR, x.Message);
            
            }


       

            return false;
        }

        /// <summary>
        /// Same flow as the client install but against Saved Games\DCS.dcs_serverrelease, with no
        /// custom folder remembered between calls and no Export.lua change.
        /// </summary>
        public static bool InstallServerScripts()
        {




            try
            {
                string DCSHome = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                DCSHome = DCSHome + @"\Saved Games";

                string expectedDCSpath = DCSHome + @"\DCS.dcs_serverrelease";

                string startFolder = "";
                if (System.IO.Directory.Exists(expectedDCSpath))
                {
                    return DoInstallServerScripts(expectedDCSpath);
                }



                startFolder = DCSHome;
                MessageBox.Show("Please select the DCS server folder in your Saved Games folder in the next screen, because the application cannot find the folder.", "Question", MessageBoxButtons.OK, MessageBoxIcon.Question);
                FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
                folderBrowserDialog1.SelectedPath = startFolder;
                folderBrowserDialog1.Description = "Select the DCS server folder";
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                {
                    // The selection is not returned to the caller, so the user is asked again on
                    // the next call if the default folder is still missing.
                    string selectedPath = folderBrowserDialog1.SelectedPath;
                    return DoInstallServerScripts(selectedPath);
                }
                else
                {
                    return false;
                }

            }
            catch (Exception x)
            {
                Logger.getInstance().Log(LogType.ERROR, x.Message);
            }

          

            return false;
        }

        /// <summary>
        /// Returns exactly the result of CopyServerScripts; there is no further step after copying.
        /// </summary>
        private static bool DoInstallServerScripts(string expectedDCSpath)
        {
            if (!CopyServerScripts(expectedDCSpath))
            {
                return false;
            }
           
            return true;
        }

        private static bool CopyServerScripts(string targetPath)
        {
      

            try
            {
                // Server files come from a separate Server Scripts folder under the current
                // working directory.
                string sourcePath = Environment.CurrentDirectory + @"\Server Scripts\";
                string targetScriptsPath = targetPath + @"\Scripts";

                string BRAMERO = @"\BRAMERO";
                string hooks = @"\Hooks";

                // Create folders
                System.IO.Directory.CreateDirectory(targetScriptsPath + BRAMERO);
                // Hooks is created even when neither optional hook file is present.
                System.IO.Directory.CreateDirectory(targetScriptsPath + hooks);

                // The three BRAMERO files are required: a missing one throws and skips the
                // optional hooks below.
                string fileName = @"\connectDCS.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);

                fileName = @"\BRAMERO_serialization.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);

                fileName = @"\MissionExportScript.lua";
                System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + BRAMERO + fileName, true);
                Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + BRAMERO + fileName);

                fileName = @"\BRAMERO_AudioRecorder_Hook.lua";
                if (System.IO.File.Exists(sourcePath + fileName))
                {
                    // Both hook files are optional: if they are missing from the source folder
                    // they are skipped instead of failing the install.
                    System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + hooks + fileName, true);
                    Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + hooks + fileName);
                }

                fileName = @"\BRAMERO_AirTrafficControl_Hook.lua";
                if (System.IO.File.Exists(sourcePath + fileName))
                {
                    System.IO.File.Copy(sourcePath + fileName, targetScriptsPath + hooks + fileName, true);
                    Logger.getInstance().Log(LogType.INFORMATION, "Deployed " + targetScriptsPath + hooks + fileName);
                }

                // True means the required files were copied; it does not say whether any optional
                // hook was deployed.
                return true;

            }
            catch (Exception x)
            {
                Logger.getInstance().Log(LogType.ERROR, x.Message);

            }




            return false;
        }
    }
}
