using System;
using Microsoft.Win32;

namespace KTOI
{
    /// <summary>
    /// Keeps the settings of Appdata.regnames in the registry and hands them to the code that uses
    /// them.
    /// </summary>
    class Appreg
    {
        public enum regrefname { autoshow = 11, playersize = 12, playershcenter = 13, playerhipcenter = 14 }
        public enum specialacts { startsendingcommands = -101, stopsendingcommands = -102, executeapplication = -103, enablemouse = -104, disablemouse = -105, togglemouse = -106, mousewheel = -4 }
        public enum kstatus { noaction = 0, checkstart = 1, checkrepeat = 2, checkfinish = 3 }
        public enum wdir { wrup, wldown, wlup, wrdown, wfup, wbdown }

        // The margins as globals.cs gives them, so the multiplier is applied to these each time.
        private static readonly float[] boxmarginesdef = (float[])Appdata.boxmargines.Clone();

        /// <summary>
        /// A value missing from the registry, or a missing key, takes its default from regdefval,
        /// so regval always holds text.
        /// </summary>
        public static void loadsettings()
        {
            for (int i = 0; i < Appdata.regnames.Length; i++)
            {
                object value = Registry.GetValue(Appdata.appregpath, Appdata.regnames[i], null);
                // Convert.ToString turns a DWORD written by hand into decimal text, so later
                // parsing still works.
                Appdata.regval[i] = value == null ? Appdata.regdefval[i] : Convert.ToString(value);
            }
        }

        public static void savesettings()
        {
            for (int i = 0; i < Appdata.regnames.Length; i++)
                Registry.SetValue(Appdata.appregpath, Appdata.regnames[i], Appdata.regval[i]);
        }

        /// <summary>
        /// Indexes are positions in Appdata.regnames, so reordering that list breaks this mapping.
        /// Text that is not a number throws FormatException. Whole-number settings go through
        /// double and are truncated, so "4.9" gives 4.
        /// </summary>
        public static void setvalues()
        {
            Actioncollection.handstouchmargin = (float)Convert.ToDouble(Appdata.regval[2]);
            Actioncollection.wavehandxmin = (float)Convert.ToDouble(Appdata.regval[3]);
            Actioncollection.wavehandstep = (float)Convert.ToDouble(Appdata.regval[4]);
            Actioncollection.wavehandtimelimit = (int)Convert.ToDouble(Appdata.regval[5]);
            Appdata.nottowavehand = (int)Convert.ToDouble(Appdata.regval[6]);
            Appdata.buttonmulx = (float)Convert.ToDouble(Appdata.regval[7]);
            Appdata.buttonmuly = (float)Convert.ToDouble(Appdata.regval[8]);
            Appdata.mpermousewheel = (float)Convert.ToDouble(Appdata.regval[9]);
            Appdata.keytaptime = (int)Convert.ToDouble(Appdata.regval[10]);
            Actioncollection.sweephandtimelimit = (int)Convert.ToDouble(Appdata.regval[20]);
            Actioncollection.sweephandstep = (float)Convert.ToDouble(Appdata.regval[21]);
            Actioncollection.sweephandmindistance = (float)Convert.ToDouble(Appdata.regval[22]);
            float mul = (float)Convert.ToDouble(Appdata.regval[25]);
            // Example: a default margin of 0.2 with a multiplier of 1.5 gives 0.3, however often
            // this runs.
            for (int i = 0; i < boxmarginesdef.Length; i++)
                Appdata.boxmargines[i] = boxmarginesdef[i] * mul;
        }
    }
}
