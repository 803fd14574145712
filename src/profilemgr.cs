using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;


/* Profiles consists of multiply lines, each line contain information about one one profile
 * Every line contains items sepreated by a '\]' symbol 
 * Every line contains the following items:
 * 
 * [0] = profile name
 * [1] = eable status
 * [2] = names of events
 * [3] = start event list
 * [4] = on event list
 * [5] = end event list
 * [6] = writed text
 * [7] = written text presetup flags
 * [8] = file name to execute
 * [9] = url to open
 * [10] = sent message
 * [11] = level to switch to
 * [12] = jump to states
 * [13] = send commands to another profiles
 * [14] = macro commands
 * [15] = writed text virtual key entris
 * [16] = writed text gesture key entries
 * [17] = commands key codes list
 * [18] = commands parameters list
 * [63+] = details about areas of the profile
 * 
 **/
namespace KTOI
{
    /// <summary>
    /// Keeps profiles as one line each in a single file under appdatapath.
    /// </summary>
    class profilemgr
    {
        public const string profilefname="KTOIprofiles.dat";
        /// <summary>
        /// The first 11 characters identify the file; characters 12 to 14 hold the version, which
        /// is "1.1" here.
        /// </summary>
        public const string profilefieheader = "KTOIPROFILEV1.1";
        public const double lastversion = 1.1;

        //profile areas start
        public const int areactstartid = 63;
        /// <summary>
        /// Each area in a profile line uses this many items, starting at item areactstartid.
        /// </summary>
        public const int areactfieldcount=15;
        public static double version;
        /// <summary>
        /// In-memory profile lines. Each index is the profile id used by deleteprofile.
        /// </summary>
        public static List<string> profiles=new List<string>();



        public static void converttolastversion(List<String> prfs,double ver)
        {
            // Profiles stored in version 1.0 format are discarded entirely, not converted.
            if (ver == 1)
            {
                prfs.Clear();
            } 
        }

        /// <summary>
        /// Save all profiles
        /// </summary>
        public static void saveprofilestofile()
        {
            string fname = Appdata.appdatapath + @"\" + profilefname;
            // One header line plus one line per profile.
            String[] towrite=new string[profiles.Count()+1];
            towrite[0] = profilefieheader;
            for (int i = 0; i < profiles.Count(); i++)
            {
                towrite[i+1] = profiles[i];
            }
            // Replaces the whole file on every save.
            File.WriteAllLines(fname, towrite);
        }

        public static void savenewprofile(String prfdata)
        {
            // Appends the profile and saves at once, so the new id is the last index.
            profiles.Add(prfdata);
            saveprofilestofile();
        }

        /// <summary>
        /// Load profiles from file
        /// </summary>
        /// <returns></returns>
        public static int loadprofile()
        {
            string fname=Appdata.appdatapath+@"\"+profilefname;
            //create profiles file if it is not exist
            if (!File.Exists(fname))
            {
                // Close releases the handle so the new empty file can be read.
                File.Create(fname).Close();
            }
            String[] loaded=File.ReadAllLines(fname);
            version = 0;

            int i;

            if (loaded.Length > 0)
            {
                // Profiles are appended to the existing list. Call this only once, or duplicates
                // appear.
                if (loaded[0].Substring(0, 11) == profilefieheader.Substring(0, 11))
                {
                    for (i = 1; i < loaded.Count(); i++)
                    {
                        profiles.Add(loaded[i]);
                    }
                }
                // Invariant culture keeps the '.' in the version parsing the same on all locales.
                version = Convert.ToDouble(loaded[0].Substring(12, 3), CultureInfo.InvariantCulture);
                if (version < lastversion)
                {
                    // Runs after loading, so old-format lines are already in the list when they
                    // are dropped.
                    converttolastversion(profiles, version);
                }
            }
            return profiles.Count();
        }

        /// <summary>
        /// Delete profile in specific index
        /// </summary>
        /// <param name="profileid"></param>
        public static void deleteprofile(int profileid)
        {
            // Later profiles shift down by one, so any ids stored elsewhere above this index
            // change.
            profiles.RemoveAt(profileid);
            saveprofilestofile();
        }

        /// <summary>
        /// Load profiles from external file
        /// </summary>
        /// <returns></returns>
        public static int loadprofilefromfile(string fname,List<string> prfs)
        {
            // Reads into the caller's list and does not touch profiles.
            String[] loaded = File.ReadAllLines(fname);
            version = 0;

            int i;

            // A first line shorter than the header, or one with no version in it, is no profile
            // file, and nothing is read from it.
            if (loaded.Length > 0 && loaded[0].Length >= profilefieheader.Length)
            {
                if (loaded[0].Substring(0, 11) == profilefieheader.Substring(0, 11))
                {
                    for (i = 1; i < loaded.Count(); i++)
                    {
                        prfs.Add(loaded[i]);
                    }
                }
                double readver;
                if (!Double.TryParse(loaded[0].Substring(12, 3), NumberStyles.Float, CultureInfo.InvariantCulture, out readver))
                    prfs.Clear();
                else if (readver < lastversion)
                {
                    converttolastversion(prfs, readver);
                }
            }
            return prfs.Count();

        }

        /// <summary>
        /// Export profile to file
        /// </summary>
        /// <param name="fname"></param>
        public static void exportprofilestofile(string fname, List<string> prfs)
        {
            String[] towrite = new string[prfs.Count + 1];
            // Uses the same header as the main file, so an export can be read back by
            // loadprofilefromfile.
            towrite[0] = profilefieheader;
            for (int i = 0; i < prfs.Count; i++)
            {
                towrite[i + 1] = prfs[i];
            }
            File.WriteAllLines(fname, towrite);
        }
    }
}
