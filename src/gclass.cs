/*
 * Static helpers: a WMI lookup of a process's command line, name-to-JointType conversion,
 * component-wise arithmetic on SkeletonPoint values, and routines that read, replace, insert or
 * remove fields in a recipe string divided by Appdata.strseprator. The field routines share one
 * scan. It jumps from separator to separator dataid times and leaves the index on the last
 * character of the dataid-th separator, so the field starts one character later. The getvalue
 * methods parse a field taken by sepratestring and return their default on any error.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Management;
using Microsoft.Kinect;

namespace KTOI
{
    class gclass
    {
        //returns command line of a process
        public static string getcommandline(int pid)
        {
            // The first matching process's CommandLine is returned; a null CommandLine converts to
            // an empty string, and no match also gives an empty string.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher
             ("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + pid))
            using (ManagementObjectCollection found = searcher.Get())
            {
                foreach (ManagementObject obj in found)
                {
                    return System.Convert.ToString(obj["CommandLine"]);
                }
            }
            return "";
        }

        // this one is pretty important
        // this converts string to jointype
        public static JointType converttojointtype(string sjtype)
        {
            // Matching is exact and case-sensitive, so "HandRight" matches but "handright" does
            // not; any unmatched name, null included, gives HipCenter.
            foreach (JointType jt in Enum.GetValues(typeof(JointType)))
            {
                if (jt.ToString() == sjtype)
                {
                    return jt;
                }
            }
            return JointType.HipCenter;
        }

        // these are four function regarding operations needed on skeletons
        // every operation would likely done at a constant value, therefore a set command

        public static SkeletonPoint setsp(float val)
        {
            // All three components get the same value, so setsp(2) is (2,2,2), ready to serve as a
            // constant for the other helpers.
            SkeletonPoint skt = new SkeletonPoint();
            skt.X = val;
            skt.Y = val;
            skt.Z = val;
            return skt;
        }

        // this adds vector elements
        public static SkeletonPoint addsp(SkeletonPoint spoint1, SkeletonPoint spoint2)
        {
            SkeletonPoint skt = new SkeletonPoint();
            skt.X = spoint1.X + spoint2.X;
            skt.Y = spoint1.Y + spoint2.Y;
            skt.Z = spoint1.Z + spoint2.Z;
            return skt;
        }

        // this subtracts vector elements
        public static SkeletonPoint subsp(SkeletonPoint spoint1, SkeletonPoint spoint2)
        {
            SkeletonPoint skt = new SkeletonPoint();
            skt.X = spoint1.X - spoint2.X;
            skt.Y = spoint1.Y - spoint2.Y;
            skt.Z = spoint1.Z - spoint2.Z;
            return skt;
        }

        // this multiplies vector elements with constant
        public static SkeletonPoint mulspc(SkeletonPoint spoint1, float mulval)
        {
            SkeletonPoint skt = new SkeletonPoint();
            skt.X = spoint1.X * mulval;
            skt.Y = spoint1.Y * mulval;
            skt.Z = spoint1.Z * mulval;
            return skt;
        }

        // this devides vector elements with constant
        public static SkeletonPoint divspc(SkeletonPoint spoint1, float divval)
        {
            SkeletonPoint skt = new SkeletonPoint();
            // Float division does not throw: a divval of 0 gives infinite or NaN components.
            skt.X = spoint1.X / divval;
            skt.Y = spoint1.Y / divval;
            skt.Z = spoint1.Z / divval;
            return skt;
        }

        // this makes vector elemnts absolute
        public static SkeletonPoint abssp(SkeletonPoint spoint)
        {
            SkeletonPoint skt = new SkeletonPoint();
            skt.X = Math.Abs(spoint.X);
            skt.Y = Math.Abs(spoint.Y);
            skt.Z = Math.Abs(spoint.Z);
            return skt;
        }

        // this removes sub-fractions from vector elements
        public static SkeletonPoint truncatesp(SkeletonPoint spoint)
        {
            SkeletonPoint skt = new SkeletonPoint();
            // Truncation goes toward zero, so -1.7 becomes -1 and 1.7 becomes 1.
            skt.X =  (float)Math.Truncate(spoint.X);
            skt.Y = (float)Math.Truncate(spoint.Y);
            skt.Z = (float)Math.Truncate(spoint.Z);
            return skt;
        }

        // these functions obtain values from recipes
        public static float getvaluefloat(string data, int dataid, float defval)
        {
            try
            {
                return (float)System.Convert.ToDouble(sepratestring(data, dataid));
            }
            catch
            {
                return defval;
            }
            
        }

        public static int getvalueint(string data, int dataid, int defval)
        {
            try
            {

                // A field with a fraction, such as "3.5", fails to parse and gives defval instead
                // of being rounded.
                return System.Convert.ToInt32(sepratestring(data, dataid));
            }
            catch
            {
                return defval;
            }
        }

        // this returns bool value from the recipe
        public static bool getvaluebool(string data, int dataid, bool defval)
        {
            try
            {
                // Only "True" or "False", in any letter case, parse; any other text gives defval.
                return System.Convert.ToBoolean(sepratestring(data, dataid));
            }
            catch
            {
                return defval;
            }
        }

        // this return string at a dataid. a recipe string...
        public static string sepratestring(string data, int dataid)
        {
            // Data shorter than one separator can hold no field.
            if (data.Length < Appdata.strseprator.Length)
            {
                return "";
            }

            int i, indx1, indx2;

            indx1=0;
            for (i = 0; i < dataid; i++)
            {
                indx1 = data.IndexOf(Appdata.strseprator, indx1);
                // A separator at index 0 counts as not found, like a missing one, and ends the
                // scan.
                if (indx1 < 1)
                {
                    break;
                }
                indx1 = indx1 + Appdata.strseprator.Length - 1;
            }
            // Fewer than dataid separators means the field does not exist, and an empty string is
            // returned.
            if (i < dataid)
            {
                return "";
            }

            indx2=data.IndexOf(Appdata.strseprator, indx1);

            // With no later separator the field ends one character short, so the final character
            // of data is never part of it.
            if (indx2 < 1)
            {
                indx2 = data.Length - 1;
            }

            // For dataid 2, indx1 sits on the last character of the second separator, so the field
            // runs from the next character to the start of the third separator; for dataid 0 it
            // starts at index 1.
            indx1 = indx1 + 1;

            return data.Substring(indx1, indx2 - indx1);
            
        }

        // a slow process to replace string in a data with another at a dataid position
        public static string replacestring(string data, string  replacestr, int dataid)
        {
            int i, indx1, indx2;

            indx1 = 0;
            for (i = 0; i < dataid; i++)
            {
                indx1 = data.IndexOf(Appdata.strseprator, indx1);
                if (indx1 < 1)
                {
                    break;
                }
                indx1 = indx1 + Appdata.strseprator.Length - 1;
            }
            if (i < dataid)
            {
                // Failure gives an empty string, not the unchanged data.
                return "";
            }

            indx2 = data.IndexOf(Appdata.strseprator, indx1);

            if (indx2 < 1)
            {
                indx2 = data.Length - 1;
            }

            indx1 = indx1 + 1;

            // The old text between the field start and the next separator is dropped; with no next
            // separator the final character of data stays after replacestr.
            return data.Substring(0,indx1) + replacestr + data.Substring(indx2, data.Length - indx2);
            
        }

        // this inserts a string at a point in a inputdata string
        public static string insertstring(string data, string insertstr, int dataid)
        {
            int i, indx1;

            indx1 = 0;
            for (i = 0; i < dataid; i++)
            {
                indx1 = data.IndexOf(Appdata.strseprator, indx1);
                if (indx1 < 1)
                {
                    break;
                }
                indx1 = indx1 + Appdata.strseprator.Length - 1;
            }
            if (i < dataid)
            {
                return "";
            }

            indx1 = indx1 + 1;

            // insertstr goes in front of the existing field text, which is kept, and no separator
            // is added.
            return data.Substring(0, indx1) + insertstr + data.Substring(indx1, data.Length - indx1);

        }

        // this removes a string from a given point fo defined length.
        // very slow as well
        public static string removestring(string data, int dataid, int nofstr)
        {
            int i, indx1, indx3;

            indx1 = 0;
            for (i = 0; i < dataid; i++)
            {
                indx1 = data.IndexOf(Appdata.strseprator, indx1);
                if (indx1 < 1)
                {
                    break;
                }
                indx1 = indx1 + Appdata.strseprator.Length - 1;
            }
            if (i < dataid)
            {
                return "";
            }

            // indx3 marks the start of the first field to remove; the second scan goes on from
            // indx1 over nofstr more separators.
            indx3 = indx1 + 1;

            // With dataid 1 and nofstr 2, everything through the first separator is kept, fields 1
            // and 2 are dropped together with the second and third separators, and the result
            // resumes at field 3; with nofstr 0, data comes back unchanged.
            for (i = dataid; i < dataid+nofstr; i++)
            {
                indx1 = data.IndexOf(Appdata.strseprator, indx1);
                if (indx1 < 1)
                {
                    break;
                }
                indx1 = indx1 + Appdata.strseprator.Length - 1;
            }
            // If fewer than nofstr separators follow, nothing is removed and an empty string is
            // returned.
            if (i < dataid+nofstr)
            {
                return "";
            }

            // The kept tail starts at the first field after the removed ones.
            return data.Substring(0, indx3) + data.Substring(indx1 + 1);

        }

    }
}
