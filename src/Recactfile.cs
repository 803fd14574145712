/*
 * Keeps recorded activities as two parallel static lists, info and data, and stores them in a text
 * file under the app data folder: a header line, then one info line and one data line per entry.
 * Loading appends pairs to the lists, and every add or delete rewrites the whole file from them.
 * Import and export work on lists the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;

//Save recorded activities to file

namespace KTOI
{
    class Recactfile
    {
        public const String recdatafname="KTOIRECDATA.dat";
        /// <summary>
        /// Loaders compare the first 11 characters, "KTOIRECDATA", and parse characters 12 to 14,
        /// "1.0", as the version.
        /// </summary>
        public const string recdatafieheader = "KTOIRECDATAV1.0";
        public const double lastversion = 1.0;

        /// <summary>
        /// Set by loadrecdata from the header, 0 when the file is empty; loadrecdatafromfile resets
        /// it to 0 and keeps its parsed version local.
        /// </summary>
        public static double version;
        /// <summary>
        /// recdatainfo[i] describes recdata[i]; every add and delete changes both lists so indexes
        /// stay aligned.
        /// </summary>
        public static List<string> recdata = new List<string>();
        public static List<string> recdatainfo = new List<string>();

        public static void converttolastversion(List<String> rdatainfo, List<String> rdata, double ver)
        {
        }

        /// <summary>
        /// Save all recorded activities
        /// Before calling this function info and rdat colection must be set
        /// </summary>
        public static void saverecdatatofile()
        {
            string fname = Appdata.appdatapath + @"\" + recdatafname;
            // One header line plus two lines per entry, so 3 entries give 7 lines.
            String[] towrite = new string[recdata.Count() * 2 + 1];
            int i, c = 0;
            towrite[c] = recdatafieheader;
            for (i = 0; i < recdata.Count(); i++)
            {
                c++;
                towrite[c] = recdatainfo[i];
                c++;
                towrite[c] = recdata[i];
            }
            File.WriteAllLines(fname, towrite);
        }

        /// <summary>
        /// Appends the pair, then rewrites the file with all entries.
        /// </summary>
        public static void savenewrecdata(String datainfo,String data)
        {
            recdatainfo.Add(datainfo);
            recdata.Add(data);
            saverecdatatofile();
        }

        /// <summary>
        /// Load recorded activities from file
        /// </summary>
        /// <returns></returns>
        public static int loadrecdata()
        {
            string fname = Appdata.appdatapath + @"\" + recdatafname;
            //create recorded data file if it is not exist
            if (!File.Exists(fname))
            {
                // Closing the handle lets ReadAllLines open the file; an empty file yields no
                // lines and a count of 0.
                File.Create(fname).Close();
            }
            
            String[] loaded = File.ReadAllLines(fname);
            version = 0;

            int i;

            if (loaded.Length > 0)
            {
                
                // The first line must have at least 15 characters, for this prefix check and the
                // version parse below.
                if (loaded[0].Substring(0, 11) == recdatafieheader.Substring(0, 11))
                {
                    // i advances twice per pass, so the lines after the header must come in pairs,
                    // and entries are appended to whatever the lists already hold.
                    for (i = 1; i < loaded.Count(); i++)
                    {
                        recdatainfo.Add(loaded[i]);
                        i++;
                        recdata.Add(loaded[i]);
                    }
                }
                // The version is parsed even when the prefix did not match; "1.0" gives 1.0, which
                // is not below lastversion, so no conversion runs.
                version = Convert.ToDouble(loaded[0].Substring(12, 3), CultureInfo.InvariantCulture);
                if (version < lastversion)
                {
                    converttolastversion(recdatainfo, recdata, version);
                }
            }
            return recdatainfo.Count();

        }

        /// <summary>
        /// Delete entry in specific index
        /// </summary>
        /// <param name="recid"></param>
        public static void deleterecdata(int recid)
        {
            // An index outside the lists throws before the file is rewritten.
            recdatainfo.RemoveAt(recid);
            recdata.RemoveAt(recid);
            saverecdatatofile();
        }

        /// <summary>
        /// Load recorded activities from file
        /// </summary>
        /// <returns></returns>
        public static int loadrecdatafromfile(string fname,List<string> datasinfo,List<string> datas)
        {
            // Fills the caller's lists rather than the static ones.
            String[] loaded = File.ReadAllLines(fname);
            version = 0;

            int i;

            if (loaded.Length > 0)
            {

                if (loaded[0].Substring(0, 11) == recdatafieheader.Substring(0, 11))
                {
                    for (i = 1; i < loaded.Count(); i++)
                    {
                        // Lines are read as info and data pairs, the same layout
                        // saverecdatatofile writes.
                        datasinfo.Add(loaded[i]);
                        i++;
                        datas.Add(loaded[i]);
                    }
                }
                double readver = Convert.ToDouble(loaded[0].Substring(12, 3), CultureInfo.InvariantCulture);
                if (readver < lastversion)
                {
                    converttolastversion(datasinfo, datas, readver);
                }
            }
            return datasinfo.Count();

        }

        /// <summary>
        /// Export recorded activities to file
        /// </summary>
        /// <param name="fname"></param>
        public static void exportrecdatatofile(string fname, List<string> datas)
        {
            // Writes the header and the data lines only; no info lines are written.
            String[] towrite = new string[datas.Count + 1];
            towrite[0] = recdatafieheader;
            for (int i = 0; i < datas.Count; i++)
            {
                towrite[i+1] = datas[i];
            }
            File.WriteAllLines(fname, towrite);
        }
    }
}
