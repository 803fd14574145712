/*
 * Records, stores and matches free-form joint gestures, and also holds helpers for spotting the
 * target window, showing action panels, click timers and the settings grid. A recording is built
 * frame by frame in recordnewaction into recpoints. stoprecordingpoints then cleans it, the start
 * and end sliders trim it, and saverecordedaction serializes it into Recactfile.
 * updaterecordedactioninfo parses the stored strings into recactinfo, which checkforrecordedact
 * reads together with the per-gesture progress in rectrinf. Recorded gestures occupy consecutive
 * slots from recactstartid, right after the built-in "Sweep backward, right hand" entry, and
 * saving or deleting one edits Appdata.areas, Appdata.actkia, the area list and every profile
 * block at the same index so they stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Management;
using System.Security.Principal;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.IO;
using Microsoft.Kinect;
using System.Windows.Automation;

using KTOI.Properties;

namespace KTOI
{
    public partial class Main : Form
    {
        /// <summary>
        /// Working copy of the gesture being recorded or edited: one joint position per frame,
        /// measured from the fixed reference point, later trimmed by the sliders and serialized by
        /// saverecordedaction.
        /// </summary>
        List<SkeletonPoint> recpoints = new List<SkeletonPoint>();
        /// <summary>
        /// Parsed form of every stored gesture, in the same order as Recactfile.recdatainfo and
        /// CBrecname; entry k belongs to action id recactstartid + k, which is how
        /// checkforrecordedact maps an action id back to its entry.
        /// </summary>
        List<Recactinfo> recactinfo = new List<Recactinfo>();
        private Skeleton[] skeletons = new Skeleton[0];
        /// <summary>
        /// cliktimercnt and cliktimerid are parallel lists: entry n holds a remaining tick count
        /// and the area it belongs to, and addtimelimitstate appends to both together.
        /// </summary>
        List<int> cliktimercnt = new List<int>();
        List<int> cliktimerid = new List<int>();
        /// <summary>
        /// Each profile string holds one block of profilemgr.areactfieldcount fields per area,
        /// starting at field areactstartid. Removing block index from every profile keeps later
        /// blocks aligned with the shifted Appdata arrays. For example, with a start of 4 and a
        /// block size of 15, index 2 removes fields 34 through 48.
        /// </summary>
        private static void removefromallprofile( int index)
        {
            for (int i = 0; i < profilemgr.profiles.Count(); i++)
                profilemgr.profiles[i] = gclass.removestring(profilemgr.profiles[i], profilemgr.areactstartid + index * profilemgr.areactfieldcount, profilemgr.areactfieldcount);
            profilemgr.saveprofilestofile();
        }
        /// <summary>
        /// Serializes the area and key settings at index into one block and inserts it at the same
        /// offset in every profile, the inverse of removefromallprofile. It reads
        /// Appdata.areas[index] and Appdata.actkia[index], so those arrays must already hold the
        /// entry.
        /// </summary>
        private static void addtoallprofiles(int index)
        {
            const String chr = Appdata.strseprator;
            String blockdata, tmp;
            int i;
            // Reference-bone code stored in the block: 3 whenever relatefix is set, whatever the
            // joint type; otherwise 1 for ShoulderCenter, 2 for HipCenter and 0 for any other
            // joint.
            String boneslots = "0";

            if (Appdata.areas[index].relatefix) boneslots = "3";
            else
                if (Appdata.areas[index].jtype == JointType.ShoulderCenter) boneslots = "1";
                else if (Appdata.areas[index].jtype == JointType.HipCenter) boneslots = "2";

            // Eight area fields (position X, Y, Z, sizes sx, sy, sz, bone code, active) followed
            // by seven key fields, fifteen in all, each ended by the separator.
            blockdata = Convert.ToString(Appdata.areas[index].p.X) + chr
                   + Convert.ToString(Appdata.areas[index].p.Y) + chr
                   + Convert.ToString(Appdata.areas[index].p.Z) + chr
                   + Convert.ToString(Appdata.areas[index].sx) + chr
                   + Convert.ToString(Appdata.areas[index].sy) + chr
                   + Convert.ToString(Appdata.areas[index].sz) + chr
                   + boneslots + chr + Convert.ToString(Appdata.areas[index].active)+chr;
            tmp = Convert.ToString(Appdata.actkia[index].code) + chr
                   + Convert.ToString(Appdata.actkia[index].shift) + chr
                   + Convert.ToString(Appdata.actkia[index].alt) + chr
                   + Convert.ToString(Appdata.actkia[index].ctrl) + chr
                   + Convert.ToString(Appdata.actkia[index].status) + chr
                   + Convert.ToString(Appdata.actkia[index].type) + chr
                   + Convert.ToString(Appdata.actkia[index].param) + chr;
            blockdata += tmp;

            for (i = 0; i < profilemgr.profiles.Count(); i++)
                profilemgr.profiles[i] = gclass.insertstring(profilemgr.profiles[i], blockdata, profilemgr.areactstartid + index * profilemgr.areactfieldcount);
            profilemgr.saveprofilestofile();
        }
        /// <summary>
        /// Allocates one tracking slot per recorded gesture and marks each as not started.
        /// checkforrecordedact indexes rectrinf with the same id as recactinfo, so this must run
        /// again whenever recactinfo changes size.
        /// </summary>
        private void inirecordedactions()
        {
            rectrinf = new Rectrackinfo[recactinfo.Count];
            for (int i = 0; i < recactinfo.Count; i++)
                rectrinf[i].startpointset = false;
        }
        /// <summary>
        /// Advances one gesture's match by one skeleton frame and returns true only on the frame
        /// that completes it. Progress lives in rectrinf[id] between calls, and any failure resets
        /// it so the next frame starts over.
        /// </summary>
        private Boolean checkforrecordedact(Skeleton skel, int actid)
        {
            int minpind, maxpind, pind;
            float dis;
            SkeletonPoint dif = new SkeletonPoint();
            // Recorded gestures follow the built-in actions, so subtracting recactstartid turns
            // the action id into an index into recactinfo and rectrinf.
            int id = actid - recactstartid;
            JointType jtype;
            jtype = recactinfo[id].jtype;

            // Leaving the gesture's area cancels any progress, so the whole gesture has to be
            // performed inside the area.
            if (!Actioncollection.checkjointinarea(skel, jtype, actid))
            {
                rectrinf[id].startpointset = false;
                return false;
            }
            
            // The first frame inside the area only anchors the gesture. dif keeps the offset
            // between recorded point 0 and the joint's current position, so later frames compare
            // movement from this start rather than absolute position.
            if (!rectrinf[id].startpointset)
            {
                rectrinf[id].dif = gclass.subsp(recactinfo[id].recpoints[0],skel.Joints[jtype].Position);
                rectrinf[id].cur = skel.Joints[jtype].Position;
                rectrinf[id].curpind = 0;
                rectrinf[id].startpointset = true;
                return false;
            }
            else
            {
                // Only recorded points within pointsen of the current progress index are searched,
                // clamped to the list. For example, curpind 20 and pointsen 5 search indices 15 to
                // 24.
                minpind=rectrinf[id].curpind - recactinfo[id].pointsen;
                if (minpind<0)
                    minpind=0;
                maxpind = rectrinf[id].curpind + recactinfo[id].pointsen;
                if (maxpind > recactinfo[id].recpoints.Count)
                    maxpind = recactinfo[id].recpoints.Count;
                for (pind=minpind;pind<maxpind;pind++)
                {
                    // The two subtractions shift recorded point pind by the anchor offset and
                    // compare it with the live joint position, giving how far the live movement is
                    // from the recorded movement at this point.
                    dif = gclass.subsp(recactinfo[id].recpoints[pind], rectrinf[id].dif);
                    dif = gclass.subsp(dif, skel.Joints[jtype].Position);
                    // Axes switched off for this gesture are zeroed, so they never count toward
                    // the distance.
                    if (!recactinfo[id].x)
                        dif.X = 0;
                    if (!recactinfo[id].y)
                        dif.Y = 0;
                    if (!recactinfo[id].z)
                        dif.Z = 0;

                    // The squared distance is compared with dissenp2, which
                    // updaterecordedactioninfo has already squared, so no square root is needed.
                    dis = dif.X * dif.X + dif.Y * dif.Y + dif.Z * dif.Z;
                    if (dis < recactinfo[id].dissenp2)
                    {
                        // The lowest matching index in the window wins. Progress only moves
                        // forward, so a match behind curpind keeps the attempt alive without
                        // rewinding it.
                        if (pind > rectrinf[id].curpind)
                            rectrinf[id].curpind = pind;

                        // Completion needs a match within the last pointsen points: with 50 points
                        // and pointsen 5, pind must be 46 or more. Tracking is reset so the next
                        // frame begins a fresh attempt.
                        if (pind > recactinfo[id].recpoints.Count - recactinfo[id].pointsen)
                        {
                            rectrinf[id].startpointset = false;
                            return true;
                        }
                        else
                            return false;
                        
                    }
                }
                // No point in the window was close enough, so the attempt is dropped and the next
                // in-area frame re-anchors.
                rectrinf[id].startpointset = false;
                return false;
            }
            
        }
        /// <summary>
        /// Deletes the selected gesture from the gesture file, then removes its slot from
        /// Appdata.areas, Appdata.actkia, the area and action lists and every profile. Last, it
        /// rebuilds recactinfo so the remaining gestures keep consecutive ids.
        /// </summary>
        private void deleterecdata()
        {
            // Typed text selects no gesture, and then there is nothing to delete.
            if (CBrecname.SelectedIndex >= 0)
            {
                if (MessageBox.Show("Are you sure?", "KTOI", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Recactfile.deleterecdata(CBrecname.SelectedIndex);
                    int recid;
                    keyinfo[] tmp_actkia;
                    Area[] tmp_areas;

                    // The slot is found by the gesture's name in the area list, where recorded
                    // names sit alongside the built-in areas.
                    recid = CBareaname.FindStringExact((String)(CBrecname.Items[CBrecname.SelectedIndex]));

                    // The copies are sized from the area list count while the copy loop runs over
                    // Appdata.areas.Length, so both must hold the same number of entries.
                    tmp_actkia = new keyinfo[CBareaname.Items.Count];
                    tmp_areas = new Area[CBareaname.Items.Count];
                    for (int i = 0; i < Appdata.areas.Length; i++)
                    {
                        tmp_actkia[i] = Appdata.actkia[i];
                        tmp_areas[i] = Appdata.areas[i];
                    }

                    Appdata.actkia = new keyinfo[tmp_actkia.Length - 1];
                    Appdata.areas = new Area[tmp_areas.Length - 1];
                    // off turns to 1 at recid, so every later entry shifts down one. For example,
                    // removing slot 5 from 8 entries copies old 0 to 4 unchanged, then old 6 and 7
                    // into 5 and 6.
                    int off = 0;
                    for (int i = 0; i < Appdata.areas.Length; i++)
                    {
                        if (i == recid) off = 1;
                        Appdata.areas[i] = tmp_areas[i + off];
                        Appdata.actkia[i] = tmp_actkia[i + off];
                    }
                    
                    CBareaname.Items.RemoveAt(recid);
                    if (CBareaname.SelectedIndex == -1)
                    {
                        savearea = false;
                        CBareaname.SelectedIndex = 0;
                    }

                    CBactions.Items.RemoveAt(recid);
                    removefromallprofile(recid);

                    if (CBactions.SelectedIndex == -1)
                    {
                        saveactkey = false;
                        CBactions.SelectedIndex = 0;
                    }

                    // The gesture's own entry is removed only after its name and index have been
                    // used above.
                    CBrecname.Items.RemoveAt(CBrecname.SelectedIndex);
                    // Rebuilding recactinfo here keeps its indices in step with CBrecname.
                    updaterecordedactioninfo();

                    if (CBrecname.Items.Count > 0)
                        CBrecname.SelectedIndex = 0;
                    else
                        CBrecname.Text = "";
                }
            }

        }
        /// <summary>
        /// Loads the selected gesture's settings into the editing controls and its points into
        /// recpoints, then sets the trim sliders to cover the recording and redraws it. Info fields
        /// are read by position: 1 point count, 2 to 4 axis flags, 5 joint name, 6 deviation, 7
        /// path sensitivity. The point string holds X, Y, Z triplets, so point i starts at field
        /// 3i.
        /// </summary>
        private void showrecordedact()
        {
            int id, i, numofpoints;
            SkeletonPoint spoint = new SkeletonPoint();

            id = CBrecname.SelectedIndex;

            CBusex.Checked = gclass.getvaluebool(Recactfile.recdatainfo[id],2, false);
            CBusey.Checked = gclass.getvaluebool(Recactfile.recdatainfo[id],3, false);
            CBusez.Checked = gclass.getvaluebool(Recactfile.recdatainfo[id],4, false);
            CBrecjtype.SelectedIndex = CBrecjtype.FindStringExact(gclass.sepratestring(Recactfile.recdatainfo[id], 5));
            TBrecdevsen.Value = gclass.getvalueint(Recactfile.recdatainfo[id], 6, TBrecdevsen.Minimum);
            TBrecpathsen.Value = gclass.getvalueint(Recactfile.recdatainfo[id], 7, TBrecpathsen.Minimum);

            numofpoints = gclass.getvalueint(Recactfile.recdatainfo[id], 1, 0);
            recpoints.Clear();
            for (i = 0; i < numofpoints; i++)
            {
                spoint.X = gclass.getvaluefloat(Recactfile.recdata[id],i*3,0.0f);
                spoint.Y = gclass.getvaluefloat(Recactfile.recdata[id], 1 + i * 3, 0.0f);
                spoint.Z = gclass.getvaluefloat(Recactfile.recdata[id], 2 + i * 3, 0.0f);
                recpoints.Add(spoint);
            }
            // Trim sliders move in steps of 10 points. With 57 points both maxima become 5, so the
            // end slider at its maximum selects index 50.
            TBrecstart.Maximum = recpoints.Count / 10;
            TBrecend.Maximum = recpoints.Count / 10;
            TBrecstart.Value = 0;
            TBrecend.Value = TBrecend.Maximum;
            
            redrawrecpoints();
        }
        /// <summary>
        /// Rebuilds recactinfo from Recactfile and turns the stored slider values into the matching
        /// thresholds used by checkforrecordedact.
        /// </summary>
        private void updaterecordedactioninfo()
        {
            int i, j, k, numofpoints;
            Recactinfo newrecinfo = new Recactinfo();
            SkeletonPoint pnt = new SkeletonPoint();

            recactinfo.Clear();
            for (i = 0; i < Recactfile.recdatainfo.Count<String>(); i++)
            {
                numofpoints = gclass.getvalueint(Recactfile.recdatainfo[i], 1, 0);
                newrecinfo.x = gclass.getvaluebool(Recactfile.recdatainfo[i], 2, false);
                newrecinfo.y = gclass.getvaluebool(Recactfile.recdatainfo[i], 3, false);
                newrecinfo.z = gclass.getvaluebool(Recactfile.recdatainfo[i], 4, false);
                newrecinfo.jtype = gclass.converttojointtype(gclass.sepratestring(Recactfile.recdatainfo[i], 5));
                // The deviation value is inverted, so a higher setting allows less distance, and
                // then squared. With Minimum 1, Maximum 20 and a stored 15, the radius is (1 + 20
                // - 15) / 100 = 0.06 and dissenp2 is 0.0036.
                newrecinfo.dissenp2 = (TBrecdevsen.Minimum + TBrecdevsen.Maximum - gclass.getvalueint(Recactfile.recdatainfo[i], 6, TBrecdevsen.Minimum)) / 100.0f;
                newrecinfo.dissenp2 *= newrecinfo.dissenp2;
                // Path sensitivity is inverted as twice the slider Maximum minus the stored value.
                // With Maximum 10 and a stored 7, the search window spans 13 points either side of
                // the progress index.
                newrecinfo.pointsen = TBrecpathsen.Maximum + TBrecpathsen.Maximum - gclass.getvalueint(Recactfile.recdatainfo[i], 7, TBrecpathsen.Minimum);

                newrecinfo.recpoints = new List<SkeletonPoint>();
                newrecinfo.recpoints.Clear();

                // j walks the flat field list three fields per point, in the X, Y, Z order written
                // by saverecordedaction.
                j = 0;
                for (k = 0; k < numofpoints; k++)
                {
                    pnt.X = gclass.getvaluefloat(Recactfile.recdata[i], j, 0.0f);
                    j++;
                    pnt.Y = gclass.getvaluefloat(Recactfile.recdata[i], j, 0.0f);
                    j++;
                    pnt.Z = gclass.getvaluefloat(Recactfile.recdata[i], j, 0.0f);
                    j++;
                    newrecinfo.recpoints.Add(pnt);
                }

                recactinfo.Add(newrecinfo);
            }
        }
        /// <summary>
        /// Fills the joint list with every JointType name and loads stored gestures. Each gesture
        /// is registered as an area right after the built-in "Sweep backward, right hand" entry and
        /// as an action, and that insertion point becomes recactstartid.
        /// </summary>
        private void inirecordcontrols()
        {
            CBrecjtype.Items.Clear();
            int num;
            foreach (JointType jt in Enum.GetValues(typeof(JointType)))
            {
                CBrecjtype.Items.Add(jt.ToString());
            }
            CBrecjtype.SelectedIndex = 0;

            num = Recactfile.loadrecdata();
            int j;
            String name;
            
            // If that entry is missing, FindStringExact returns -1 and recorded gestures start at
            // index 0.
            j = CBareaname.FindStringExact("Sweep backward, right hand")+1;
            recactstartid = j;
            if (num > 0)
            {
                foreach (String recname in Recactfile.recdatainfo)
                {
                    name = gclass.sepratestring(recname, 0);
                    CBrecname.Items.Add(name);
                    CBareaname.Items.Insert(j, name);
                    j++;
                    CBactions.Items.Add(name);
                
                }
                CBrecname.SelectedIndex = 0;
                updaterecordedactioninfo();
            }

        }
        /// <summary>
        /// Cuts recpoints down to the slider range [start * 10, end * 10). For example, with 57
        /// points, start 1 and end 4: the first 10 points are removed, leaving 47, and then 17 are
        /// removed from the tail, leaving 30.
        /// </summary>
        private void editrecpoints()
        {
            int i, numofpoints;
            int startind = TBrecstart.Value * 10;
            int endind = TBrecend.Value * 10;
            // The clamps keep both indices within the list; an empty list gives startind -1, and
            // both loops then do nothing.
            if (startind >= recpoints.Count)
                startind = recpoints.Count - 1;

            if (endind >= recpoints.Count)
                endind = recpoints.Count;
            
            // Removing from the front first shifts the kept range to start at 0, so endind -
            // startind points are kept.
            for (i = 0; i < startind; i++)
                recpoints.RemoveAt(0);

            numofpoints = recpoints.Count;
            // Removes numofpoints - (endind - startind) points from the tail.
            for (i = endind - startind; i < numofpoints; i++)
                recpoints.RemoveAt(recpoints.Count-1);

            TBrecstart.Maximum = recpoints.Count / 10;
            TBrecend.Maximum = recpoints.Count / 10;
            TBrecstart.Value = 0;
            TBrecend.Value = TBrecend.Maximum;
        }
        /// <summary>
        /// Validates the name, trims the recording and serializes it. An existing gesture of that
        /// name is overwritten; otherwise a new gesture slot is created in the Appdata arrays, the
        /// area and action lists and every profile. Returns false only when the name is rejected.
        /// </summary>
        private Boolean saverecordedaction()
        {
            if (CBrecname.Text.Length == 0)
            {
                MessageBox.Show("Please type a name", "KTOI");
                return false;
            }

            int id;
            String fielddata, allpoints;
            // Built-in area names are refused because recorded gestures share the area list with
            // them and are looked up there by name.
            for (id=0;id<Appdata.areanames.Count<String>();id++)
                if (CBrecname.Text == Appdata.areanames[id])
                    break;

            if (id < Appdata.areanames.Count<String>())
            {
                MessageBox.Show("You cannot select this name. It's a predefined name.", "KTOI");
                return false;
            }

            // Trimming runs before the count check and serialization, so the saved gesture is
            // exactly the range the sliders selected.
            editrecpoints();
            
            // A short gesture is still saved after the warning; an empty one gets no warning.
            if (recpoints.Count > 0 && recpoints.Count < minrecpoints)
            {
                MessageBox.Show("Too few points for the gesture. The gesture will not be tracked.", "KTOI"); 
            }

            // Points are saved as one bracketed string of X, Y, Z triplets, each value followed by
            // the separator, with one extra separator before the closing bracket.
            allpoints = "[";
            String chr = Appdata.strseprator;
            foreach (SkeletonPoint pnt in recpoints)
            {
                allpoints += Convert.ToString(pnt.X) + chr
                +  Convert.ToString(pnt.Y) + chr
                   + Convert.ToString(pnt.Z) + chr;
            }
            allpoints += chr+"]";

            // This field order sets the positions read back by showrecordedact and
            // updaterecordedactioninfo: 0 name, 1 count, 2 to 4 axis flags, 5 joint, 6 deviation,
            // 7 path sensitivity.
            fielddata = "["+CBrecname.Text + chr + recpoints.Count + chr
                        + Convert.ToString(CBusex.Checked) + chr
                        + Convert.ToString(CBusey.Checked) + chr
                        + Convert.ToString(CBusez.Checked) + chr
                        + CBrecjtype.Text + chr
                        + Convert.ToString(TBrecdevsen.Value) + chr
                        + Convert.ToString(TBrecpathsen.Value) + chr+"]";


            // An existing name overwrites that gesture's data in place; its area, action and
            // profile slots are left untouched.
            id = CBrecname.FindStringExact(CBrecname.Text);
            if (id >= 0)
            {
                Recactfile.recdatainfo[id] = fielddata;
                Recactfile.recdata[id] = allpoints;
                Recactfile.saverecdatatofile();
                CBrecname.SelectedIndex = id;
                updaterecordedactioninfo();
            }
            else
            {
                recactstartid = CBareaname.FindStringExact("Sweep backward, right hand")+1;
                // A new gesture goes after the last recorded one. For example, with recactstartid
                // 12 and three gestures already recorded, recid is 15.
                int recid = recactstartid+CBrecname.Items.Count;
                int i, off;
                keyinfo[] tmp_actkia;
                Area[] tmp_areas;

           
                tmp_actkia = new keyinfo[CBareaname.Items.Count];
                tmp_areas = new Area[CBareaname.Items.Count];
                for (i = 0; i < Appdata.areas.Length; i++)
                {
                    tmp_actkia[i] = Appdata.actkia[i];
                    tmp_areas[i] = Appdata.areas[i];
                }

                Appdata.areas = new Area[tmp_areas.Length + 1];
                Appdata.actkia = new keyinfo[tmp_actkia.Length + 1];
                off = 0;
                // Copying with off switching to 1 at recid opens a gap there. The gap gets a
                // default entry: no key action, zero position, a size taken from the area panels,
                // the ShoulderCenter joint and inactive.
                for (i = 0; i < tmp_areas.Length; i++)
                {
                    if (i == recid)
                    {
                        Appdata.actkia[i].code = 0;
                        Appdata.actkia[i].shift = false;
                        Appdata.actkia[i].alt = false;
                        Appdata.actkia[i].ctrl = false;
                        Appdata.actkia[i].status = (int)Appreg.kstatus.noaction;
                        Appdata.actkia[i].type = 0;
                        Appdata.actkia[i].param = "";
                        Appdata.actkia[i].timel = false;
                        Appdata.areas[i].p = gclass.setsp(0);
                        // The default size is the panel size in hundredths after a margin; a 210
                        // by 240 panel gives sx 2.0 and sy 2.0.
                        Appdata.areas[i].sx = (Panareaxy.Width-10) / 100.0f;
                        Appdata.areas[i].sy = (Panareaxy.Height-40) / 100.0f;
                        Appdata.areas[i].sz = (Panareayz.Width-10) / 100.0f;
                        Appdata.areas[i].jtype = JointType.ShoulderCenter;
                        Appdata.areas[i].relatefix = false;
                        Appdata.areas[i].active = false;
                        Appdata.areas[i].seat = false;
                        off = 1;
                    }
                    Appdata.actkia[i + off] = tmp_actkia[i];
                    Appdata.areas[i + off] = tmp_areas[i];
                }

                CBareaname.Items.Insert(recid, CBrecname.Text);
                CBactions.Items.Add(CBrecname.Text);
                // Called only after the arrays hold the new default entry, since addtoallprofiles
                // serializes Appdata.areas[recid] and Appdata.actkia[recid] into every profile.
                addtoallprofiles(recid);

                CBrecname.Items.Add(CBrecname.Text);

                // The new gesture is appended to the file, matching its position at the end of
                // CBrecname and, after the rebuild, recactinfo.
                Recactfile.savenewrecdata(fielddata, allpoints);
                updaterecordedactioninfo();

                CBrecname.SelectedItem = CBrecname.Text;
            }
            return true;
        }
        /// <summary>
        /// Runs every point through gclass.mulspc, truncatesp and divspc with 100, then drops
        /// points equal to the one before them.
        /// </summary>
        private void analayzerecordedpoint()
        {
            int i;
            for (i = 0; i < recpoints.Count; i++)
                recpoints[i] = gclass.divspc(gclass.truncatesp(gclass.mulspc(recpoints[i], 100)), 100);

            Boolean oldpointfound = true;
            // A single pass can leave duplicates when three or more equal points follow each
            // other, because the index still advances after a removal. The outer loop repeats
            // until a pass removes nothing.
            while (oldpointfound)
            {
                oldpointfound = false;
                for (i = 0; i < recpoints.Count - 1; i++)
                {
                    if (recpoints[i] == recpoints[i + 1])
                    {
                        recpoints.RemoveAt(i + 1);
                        oldpointfound = true;
                    }
                }
            }
        }
        /// <summary>
        /// Replaces both preview bitmaps with blank ones and draws only the segments inside the
        /// slider range.
        /// </summary>
        private void redrawrecpoints()
        {
            int startind = TBrecstart.Value * 10;
            int endind = TBrecend.Value * 10;
            // With an empty recording these clamps give startind -1 and endind 0, so nothing is
            // drawn.
            if (startind >= recpoints.Count)
                startind = recpoints.Count - 1;

            if (endind >= recpoints.Count)
                endind = recpoints.Count;

            pbrecordxybmp = new Bitmap(PBrecordxy.Width, PBrecordxy.Height);
            pbrecordyzbmp = new Bitmap(PBrecordyz.Width, PBrecordyz.Height);
            // drawrecordpoint(i) draws the segment from i - 1 to i, so starting at startind + 1
            // draws only segments inside the range.
            for (int i = startind+1; i < endind; i++)
                drawrecordpoint(i);

            PBrecordxy.Image = pbrecordxybmp;
            PBrecordyz.Image = pbrecordyzbmp;
        }
        /// <summary>
        /// Keeps start at or before end. When it has to clamp, this call does not redraw.
        /// </summary>
        private void setrecordepointsstart()
        {
            if (TBrecstart.Value > TBrecend.Value)
                TBrecstart.Value = TBrecend.Value;
            else
                redrawrecpoints();
        }
        /// <summary>
        /// Keeps end at or after start. When it has to clamp, this call does not redraw.
        /// </summary>
        private void setrecordepointsend()
        {
            if (TBrecend.Value < TBrecstart.Value)
                TBrecend.Value = TBrecstart.Value;
            else
                redrawrecpoints();
        }
        /// <summary>
        /// Ends capture by disabling Timerrec, cleans recpoints, and resets both sliders to span
        /// the whole cleaned recording before redrawing it.
        /// </summary>
        private void stoprecordingpoints()
        {
            Timerrec.Enabled = false;

            analayzerecordedpoint();

            TBrecstart.Maximum = recpoints.Count / 10;
            TBrecend.Maximum = recpoints.Count / 10;
            TBrecstart.Value = 0;
            TBrecend.Value = TBrecend.Maximum;
            redrawrecpoints();
        }
        /// <summary>
        /// Draws a curve through points recpointind - 2, recpointind - 1 and recpointind into both
        /// previews; nothing is drawn for indices of 2 or less.
        /// </summary>
        private void drawrecordpoints(int recpointind)
        {
            int red, blue, xoff, yoff, zoff, i, j;
            Graphics grxy, gryz;
            Point[] xy = new Point[3], yz = new Point[3];
            Pen pgr, pri;
            if (recpointind > 2)
            {
                // Both views put the origin at the picture centre and scale one unit to 100
                // pixels. Y is subtracted because screen Y grows downward, and the side view plots
                // Z mirrored. For example, X 0.3 in a 200-pixel-wide box lands at pixel 130.
                xoff = PBrecordxy.Width / 2;
                yoff = PBrecordxy.Height / 2;
                zoff = PBrecordyz.Width / 2;
                i = recpointind-2;
                j = recpointind - 1;
                xy[0].X = (int)(recpoints[i].X * 100) + xoff;
                xy[0].Y = yz[0].Y = yoff - (int)(recpoints[i].Y * 100);
                yz[0].X= zoff - (int)(recpoints[i].Z * 100);

                xy[1].X = (int)(recpoints[j].X * 100) + xoff;
                xy[1].Y = yz[1].Y = yoff - (int)(recpoints[j].Y * 100);
                yz[1].X = zoff - (int)(recpoints[j].Z * 100);

                xy[2].X = (int)(recpoints[recpointind].X * 100) + xoff;
                xy[2].Y = yz[2].Y = yoff - (int)(recpoints[recpointind].Y * 100);
                yz[2].X = zoff - (int)(recpoints[recpointind].Z * 100);

                grxy = Graphics.FromImage(pbrecordxybmp);
                gryz = Graphics.FromImage(pbrecordyzbmp);

                // Colour intensity grows with the point's distance on the other axis and is capped
                // at 255: a Z of 0.4 gives blue 102 in the front view, and X likewise sets the red
                // channel in the side view.
                if(Math.Abs(recpoints[i].Z * 255 )<255)
                    blue = (int)Math.Abs(recpoints[i].Z * 255);
                else
                    blue = 255;
                pgr = new Pen(Color.FromArgb(255,0, 0, blue));
               
                pgr.Width = 3;
                grxy.DrawCurve(pgr, xy, 1f);

                if (Math.Abs(recpoints[i].X * 255) < 255)
                    red = (int)Math.Abs(recpoints[i].X * 255);
                else
                    red = 255;

                pri = new Pen(Color.FromArgb(255, red, 0, 0));
                pri.Width = 3;
                gryz.DrawCurve(pri, yz, 1f);
               
            }
            
        }
        /// <summary>
        /// Draws one segment from pointid - 1 to pointid into both preview bitmaps, so pointid must
        /// be at least 1. It uses the same scale and colouring as drawrecordpoints, and the pens
        /// and graphics are disposed after each segment.
        /// </summary>
        private void drawrecordpoint(int pointid)
        {
            int red, blue, xoff, yoff, zoff;
            Graphics grxy, gryz;
            grxy = Graphics.FromImage(pbrecordxybmp);
            gryz = Graphics.FromImage(pbrecordyzbmp);
            Pen pgr, pri;

            if (Math.Abs(recpoints[pointid].Z * 255) < 255)
                blue = (int)Math.Abs(recpoints[pointid].Z * 255);
            else
                blue = 255;
            pgr = new Pen(Color.FromArgb(255, 0, 0, blue));

            pgr.Width = 3;
            
            xoff = PBrecordxy.Width / 2;
            yoff = PBrecordxy.Height / 2;
            zoff = PBrecordyz.Width / 2;

            grxy.DrawLine(pgr, recpoints[pointid-1].X * 100 + xoff, yoff - recpoints[pointid-1].Y * 100, recpoints[pointid].X * 100 + xoff, yoff - recpoints[pointid].Y * 100);
            if (Math.Abs(recpoints[pointid].X * 255) < 255)
                red = (int)Math.Abs(recpoints[pointid].X * 255);
            else
                red = 255;

            pri = new Pen(Color.FromArgb(255, red, 0, 0));
            pri.Width = 3;

            gryz.DrawLine(pri, zoff - recpoints[pointid - 1].Z * 100, yoff - recpoints[pointid - 1].Y * 100, zoff - recpoints[pointid].Z * 100, yoff - recpoints[pointid].Y * 100);
            pgr.Dispose();
            pri.Dispose();
            grxy.Dispose();
            gryz.Dispose();

        }
        /// <summary>
        /// Advances the recording state machine by one skeleton frame: state 0 waits for a
        /// reference position, state 1 stores the first sample and starts Timerrec, and state 2
        /// appends and draws one sample per frame. Every sample is the joint position minus fixpos,
        /// with unused axes zeroed.
        /// </summary>
        private void recordnewaction(Skeleton skel)
        {
            SkeletonPoint pnt = new SkeletonPoint();

            switch (recordstate)
            {
                case 0://record fix pos
                    // Stays in state 0 until getfixposvalues reports a reference position, which
                    // every later sample is measured from.
                    if (getfixposvalues(skel))
                        recordstate = 1;
                    break;
                case 1://start recording
                    // The joint is read from the combo box once per recording, so changing it
                    // mid-recording has no effect on the current one.
                    recodjt = gclass.converttojointtype(CBrecjtype.Text);
                    recpoints.Clear();
                    Joint nxtjt = skel.Joints[recodjt];
                    pnt = gclass.subsp(nxtjt.Position, fixpos);
                    if (!CBusex.Checked)
                        pnt.X = 0;
                    if (!CBusey.Checked)
                        pnt.Y = 0;
                    if (!CBusez.Checked)
                        pnt.Z = 0;
                    // The first sample is only stored; drawing starts with the second, because
                    // each segment needs a previous point.
                    recpoints.Add(pnt);

                    labels.Text = "Recording...";
                    pbrecordxybmp = new Bitmap(PBrecordxy.Width, PBrecordxy.Height);
                    pbrecordyzbmp = new Bitmap(PBrecordyz.Width, PBrecordyz.Height);
                    Timerrec.Enabled = true;
                    recordstate = 2;
                    break;
                case 2://recording
                    pnt = gclass.subsp(skel.Joints[recodjt].Position,fixpos);
                    if (!CBusex.Checked)
                        pnt.X = 0;
                    if (!CBusey.Checked)
                        pnt.Y = 0;
                    if (!CBusez.Checked)
                        pnt.Z = 0;
                    recpoints.Add(pnt);

                    // Count - 1 is at least 1 here, because state 1 stored a first point.
                    drawrecordpoint(recpoints.Count-1);
                    PBrecordxy.Image = pbrecordxybmp;
                    PBrecordyz.Image = pbrecordyzbmp;
                    break;
            }

        }
        public Main()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Returns a KTOI folder under the common application data folder, creating it if needed,
        /// or the startup folder when that special folder path comes back empty.
        /// </summary>
        private string getappdatapath()
        {
            string appdatapath = "";
            appdatapath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (appdatapath == "")
                appdatapath = Application.StartupPath;
            else
            {
                appdatapath += "\\KTOI";
                if (!Directory.Exists(appdatapath))
                    Directory.CreateDirectory(appdatapath);
            }
            return appdatapath;
        }
        
        /// <summary>
        /// Tells whether the foreground window belongs to the learned target executable in
        /// Labexeadd.
        /// </summary>
        private Boolean checktargetwindow()
        {
            // An empty executable path means no target is set, so every foreground window passes.
            if (Labexeadd.Text == "")
                return true;
            int tryn;
            IntPtr handle;
            uint ProcID;
            Process proc;
            String path;
            // Without a cached handle, the foreground window's executable is compared with the
            // learned path. A match caches the handle and a mismatch fails at once; only
            // exceptions, such as a process that exits or whose modules cannot be read, lead to a
            // retry after 200 ms, up to three times.
            if (targetwindowhan == IntPtr.Zero)
            {
                for (tryn = 0; tryn < 3; tryn++)
                {
                    Application.DoEvents();
                    try
                    {
                        handle = windowsapi.GetForegroundWindow();
                        windowsapi.GetWindowThreadProcessId(handle, out ProcID);
                        proc = Process.GetProcessById((int)ProcID);
                        // For DllHost.exe the module path names only the host, so the process
                        // command line from gclass.getcommandline is compared instead.
                        if (proc.MainModule.ModuleName == "DllHost.exe")
                            path = gclass.getcommandline(proc.Id);
                        else
                            path = proc.MainModule.FileName.ToString();

                        if (path == Labexeadd.Text)
                        {
                            targetwindowhan = handle;
                            return true;
                        }
                        else
                            return false;
                    }
                    catch
                    {
                        Thread.Sleep(200);
                    }
                }
            }
            else if (targetwindowhan == windowsapi.GetForegroundWindow())
                return true;
            return false;
        }
        /// <summary>
        /// Captures the foreground window's title and executable path into the labels, retrying up
        /// to three times when a lookup throws. On failure it shows a message in place of the
        /// value, and it always unchecks CBgtinfo.
        /// </summary>
        private void learnwindowinfo()
        {
            IntPtr handle;
            int tryn;
            uint ProcID;
            Process proc;
            StringBuilder Buff = new StringBuilder(1024);
            String wt = "";
            String path = "";

            for (tryn = 0; tryn < 3; tryn++)
            {
                Application.DoEvents();
                try
                {
                    handle = windowsapi.GetForegroundWindow();
                    windowsapi.GetWindowText(handle, Buff, 1024);
                    wt = Convert.ToString(Buff);
                    windowsapi.GetWindowThreadProcessId(handle, out ProcID);
                    proc = Process.GetProcessById((int)ProcID);
                    if (proc.MainModule.ModuleName == "DllHost.exe")
                        path = gclass.getcommandline(proc.Id);
                    else
                        path = proc.MainModule.FileName.ToString();
                    break;

                }
                catch
                {
                    wt = "";
                    path = "";
                    Thread.Sleep(200);
                }
            }

            if (wt == "")
                labwinname.Text = "Can not get target window text.";
            else
                labwinname.Text = wt;

            if (path == "")
                Labexeadd.Text = "Can not get target executable address.";
            else
                Labexeadd.Text = path;


            CBgtinfo.Checked = false;
        }
        /// <summary>
        /// Shows the option panel that fits the chosen key. In mode 1, indices 1 to 10 pick the
        /// file-browse or mouse-wheel panel by name, or the key options from index 7 up. In mode 0,
        /// indices below 10 pick the mouse-wheel panel by name, or the key options from 6 up. Other
        /// indices show the key options, and any other mode leaves the panels unchanged.
        /// </summary>
        private void setactionpan()
        {
            if (CBmode.SelectedIndex == 1)
                if ((CBkeya.SelectedIndex > 0)&&(CBkeya.SelectedIndex<11))
                {
                    pankeyopt.Hide();
                    Panfilebrowse.Hide();
                    Panmwheel.Hide();

                    if (Appdata.vknames[CBkeya.SelectedIndex] == "Execute an application")
                        Panfilebrowse.Show();
                    else if (Appdata.vknames[CBkeya.SelectedIndex] == "MOUSE WHEEL")
                        Panmwheel.Show();
                    else if (CBkeya.SelectedIndex >= 7)
                        pankeyopt.Show();
                }
                else
                {
                    Panmwheel.Hide();
                    Panfilebrowse.Hide();
                    pankeyopt.Show();
                }
            else
                if (CBmode.SelectedIndex == 0)
                {
                    if ((CBkeya.SelectedIndex<10))
                    {
                        pankeyopt.Hide();
                        Panfilebrowse.Hide();
                        Panmwheel.Hide();

                        if (Appdata.gknames[CBkeya.SelectedIndex]== "MOUSE WHEEL")
                            Panmwheel.Show();
                        else if(CBkeya.SelectedIndex>=6)
                            pankeyopt.Show();
                    }
                    else
                    {
                        Panmwheel.Hide();
                        Panfilebrowse.Hide();
                        pankeyopt.Show();
                    }
                }

        }
        /// <summary>
        /// Converts a time in milliseconds into timer ticks with integer division: 1000 ms at a 100
        /// ms interval gives 10 ticks, and a time shorter than one interval gives 0. The count is
        /// paired with the area currently being processed.
        /// </summary>
        private void addtimelimitstate(int time)
        {
            cliktimercnt.Add(time / Timerclik.Interval);
            cliktimerid.Add(activeareatoproc);
            Timerclik.Enabled = true;
        }

        /// <summary>
        /// Linear search: returns true only if the joint is listed in Appdata.seatedmodejtype.
        /// </summary>
        private Boolean seatedmodeallowed(JointType jtype)
        {
            int i;
            for (i = 0; i < Appdata.seatedmodejtype.Count(); i++)
            {
                if (jtype == Appdata.seatedmodejtype[i])
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Entries with an empty description are skipped, so grid row numbers stop matching indices
        /// into Appdata.regnames once any entry is skipped.
        /// </summary>
        private void loaddgvregval()
        {
            int i;
            DGVregv.Rows.Clear();
            for (i = 0; i < Appdata.regnames.Count(); i++)
            {
                if (Appdata.regvaldec[i].Length>0)
                {
                    DGVregv.Rows.Add(Appdata.regvaldec[i]);
                    DGVregv.Rows[DGVregv.Rows.Count - 1].Cells[0].ToolTipText = Appdata.regvaltoltip[i];
                    DGVregv.Rows[DGVregv.Rows.Count - 1].Cells[1].Value = Appdata.regval[i];
                }
            }
        }
    }
}
