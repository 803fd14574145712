/*
 * Moves the settings of one profile between the form's controls and a single separator-delimited
 * record, and turns area actions into simulated keyboard and mouse input. getcontrolsinfo first
 * copies the editors into Appdata and then writes the record; setcontrolls reads it back field by
 * field, and loadactareadata fills the per-area blocks. The savearea, saveactkey and saveprf flags
 * are cleared before a selection is changed in code, and Appdata.appstate marks initialization and
 * sensor start. senddevicemsg sends each key code to a scan-code path, a virtual-key path, a mouse
 * path or a special action, or only to a log list while CBtest is checked.
 */
using System;
using System.Windows.Forms;
using Microsoft.Kinect;
using System.Runtime.InteropServices;
using System.Linq;

namespace KTOI
{
    public partial class Main : Form
    {
        /// <summary>
        /// Copies the area editor panels back into the selected area. Returns false without writing
        /// during initialization (appstateini) and on the first call after savearea was cleared.
        /// That first call happens when the selection changes, so the old panels aren't saved into
        /// the newly loaded area.
        /// </summary>
        private bool saveareacontrols()
        {
            // During initialization the panels are still being filled, so they must not overwrite
            // area data.
            if (Appdata.appstate == Appdata.appstateini) return false;
            // Disarmed callers get one skipped write; the flag re-arms itself, so the next call
            // writes normally.
            if (!savearea)
            {
                savearea = true;
                return false;
            }
            // lastselareaname is the index of the area the panels currently show; -1 means none,
            // so nothing is written but the call still returns true.
            int n = lastselareaname;
            if (n != -1)
            {
                // sy is the vertical pixel offset of the reference joint inside PBareaxy: 25 for
                // shoulder-centre and 85 for the two hip-centre choices.
                int sy = 85;
                // Combo index maps to a joint and relatefix; getcontrolsinfo stores these as codes
                // 1, 2 and 3, which is index + 1.
                switch (CBarearto.SelectedIndex)
                {
                    case 0:
                        Appdata.areas[n].jtype = JointType.ShoulderCenter;
                        Appdata.areas[n].relatefix = false;
                        sy = 25;
                        break;
                    case 1:
                        Appdata.areas[n].jtype = JointType.HipCenter;
                        Appdata.areas[n].relatefix = false;
                        break;
                    case 2:
                        Appdata.areas[n].jtype = JointType.HipCenter;
                        Appdata.areas[n].relatefix = true;
                        break;
                }
                // Panel pixels become area units by dividing by 100, measured from the panel's
                // centre. Example: Panxy.Left 100 and Width 60 with Panareaxy.Width 300 give X =
                // (100 + 30 - 150) / 100 = -0.2. The Width/2 terms use integer division.
                sy = sy + PBareaxy.Top;
                Appdata.areas[n].p.X = (float)(Panxy.Left + Panxy.Width / 2 - Panareaxy.Width / 2) / 100.0f;
                Appdata.areas[n].p.Y = (float)(sy - (Panxy.Top + Panxy.Height / 2)) / 100.0f;
                // Z comes from the side view, and the divisor is -100, so moving the panel right
                // gives a more negative Z.
                Appdata.areas[n].p.Z = (float)(Panyz.Left + Panyz.Width / 2 - Panareayz.Width / 2) / -100.0f;
                // Sizes are the panel dimensions divided by 100; a 60-pixel-wide Panxy stores sx =
                // 0.6.
                Appdata.areas[n].sx = (float)(Panxy.Width) / 100.0f;
                Appdata.areas[n].sy = (float)(Panxy.Height) / 100.0f;
                Appdata.areas[n].sz = (float)(Panyz.Width) / 100.0f;
            }
            return true;
        }
        /// <summary>
        /// loadprofile returns the number of profiles read; the combo is filled and its first entry
        /// selected only when that count is above zero.
        /// </summary>
        private void iniprofiles()
        {
            int i;
            int n = profilemgr.loadprofile();
            if (n > 0)
            {

                for (i = 0; i < n; i++)
                    CBprofile.Items.Add(gclass.sepratestring(profilemgr.profiles[i], 0));
                CBprofile.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the profile list from profilemgr.profiles and selects the last entry.
        /// </summary>
        public void updateprofiles()
        {
            int i;
            CBprofile.Items.Clear();
            for (i = 0; i < profilemgr.profiles.Count(); i++)
                CBprofile.Items.Add(gclass.sepratestring(profilemgr.profiles[i], 0));
            // Items.Clear leaves SelectedIndex at -1, so this is true whenever the list is not
            // empty. With no profiles, Count - 1 is -1 and nothing is selected. saveprf is cleared
            // just before the index is set in code.
            if (CBprofile.SelectedIndex != CBprofile.Items.Count - 1)
            {
                saveprf = false;
                CBprofile.SelectedIndex = CBprofile.Items.Count - 1;
            }
        }
        /// <summary>
        /// Clears every action key slot to code 0 with no modifiers, the noaction status, type 0,
        /// an empty parameter and timel false.
        /// </summary>
        private void resetactkeys()
        {
            int i;
            for (i = 0; i < Appdata.actkia.Count(); i++)
            {
                Appdata.actkia[i].code = 0;
                Appdata.actkia[i].shift = false;
                Appdata.actkia[i].alt = false;
                Appdata.actkia[i].ctrl = false;
                Appdata.actkia[i].status = (int)Appreg.kstatus.noaction;
                Appdata.actkia[i].type = 0;
                Appdata.actkia[i].param = "";
                Appdata.actkia[i].timel = false;
            }
        }
        /// <summary>
        /// Puts the whole profile editor back to defaults: combos at index 0, window and exe labels
        /// empty, every area and key slot reset, then the key and area editors redrawn.
        /// </summary>
        private void resetallcontrols()
        {
            int i;
            CBmode.SelectedIndex = 0;
            CBmousehandsel.SelectedIndex = 0;
            CBtrackmode.SelectedIndex = 0;
            CBusma.Checked = false;
            labwinname.Text = "";
            Labexeadd.Text = "";
            CBchkactw.Checked = false;
            CBctrltr.Checked = false;
            // Each area first gets a zero position, a 0.1 size on each axis, the shoulder-centre
            // joint and inactive flags.
            for (i = 0; i < Appdata.areas.Count(); i++)
            {
                Appdata.areas[i].p = gclass.setsp(0.0f);
                Appdata.areas[i].sx = 0.1f;
                Appdata.areas[i].sy = 0.1f;
                Appdata.areas[i].sz = 0.1f;
                Appdata.areas[i].jtype = JointType.ShoulderCenter;
                Appdata.areas[i].relatefix = false;
                Appdata.areas[i].active = false;
                Appdata.areas[i].seat = false;
            }
            // Areas whose names are listed in areanamestoresetfull are then sized from the editor
            // panels instead. FindStringExact maps each name to its area index, because CBareaname
            // holds one item per area in the same order.
            for (i = 0; i < Appdata.areanamestoresetfull.Count(); i++)
            {
                int n = CBareaname.FindStringExact(Appdata.areanamestoresetfull[i]);
                Appdata.areas[n].p = gclass.setsp(0.0f);
                // The panel size minus a margin, divided by 100. Example: a 210-pixel-wide
                // Panareaxy gives sx = (210 - 10) / 100 = 2.0.
                Appdata.areas[n].sx = (float)(Panareaxy.Width - 10) / 100.0f;
                Appdata.areas[n].sy = (float)(Panareaxy.Height - 40) / 100.0f;
                Appdata.areas[n].sz = (float)(Panareayz.Width - 10) / 100.0f;
                Appdata.areas[n].jtype = JointType.ShoulderCenter;
                Appdata.areas[n].relatefix = false;
                Appdata.areas[n].active = false;
                Appdata.areas[n].seat = false;
            }
            resetactkeys();
            // saveactkey is held false only while CBactions is moved to index 0, then set back to
            // true.
            saveactkey = false;
            // Clearing savearea makes the next saveareacontrols call return without writing, so
            // the panels left over from before the reset are not copied into the reset area that
            // CBareaname index 0 selects.
            savearea = false;
            CBactions.SelectedIndex = 0;
            saveactkey = true;
            CBareaname.SelectedIndex = 0;
            // Both refreshes run explicitly, since a selection that is already at index 0 raises
            // no change event.
            showkeya();
            setareacontrols();
        }
        /// <summary>
        /// Reads one block per area starting at profilemgr.areactstartid: 8 area fields, then 7 key
        /// fields. Area i therefore starts at areactstartid + 15 * i, the same layout
        /// getcontrolsinfo writes.
        /// </summary>
        private void loadactareadata(string data)
        {
            int dataid, i;
            dataid = profilemgr.areactstartid;
            for (i = 0; i < Appdata.areas.Count(); i++)
            {
                // If one value fails to parse, the whole area falls back to defaults. The catch
                // starts again from the area's first field and advances dataid by 8, so the next
                // area is read from the right offset whichever field failed.
                int start = dataid;
                try
                {
                    Appdata.areas[i].p.X = (float)Convert.ToDouble(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.areas[i].p.Y = (float)Convert.ToDouble(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.areas[i].p.Z = (float)Convert.ToDouble(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.areas[i].sx = (float)Convert.ToDouble(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.areas[i].sy = (float)Convert.ToDouble(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.areas[i].sz = (float)Convert.ToDouble(gclass.sepratestring(data, dataid));
                    dataid++;
                    // The joint code follows getcontrolsinfo: 1 is shoulder-centre, 2 is
                    // hip-centre, 3 is hip-centre with relatefix. Any other value leaves jtype and
                    // relatefix as they were, and the read carries on.
                    int m = Convert.ToInt32(gclass.sepratestring(data, dataid));
                    switch (m)
                    {
                        case 1:
                            Appdata.areas[i].jtype = JointType.ShoulderCenter;
                            Appdata.areas[i].relatefix = false;
                            break;
                        case 2:
                            Appdata.areas[i].jtype = JointType.HipCenter;
                            Appdata.areas[i].relatefix = false;
                            break;
                        case 3:
                            Appdata.areas[i].jtype = JointType.HipCenter;
                            Appdata.areas[i].relatefix = true;
                            break;
                    }
                    dataid++;
                    Appdata.areas[i].active = Convert.ToBoolean(gclass.sepratestring(data, dataid));
                    dataid++;
                }
                catch
                {
                    dataid = start;
                    Appdata.areas[i].p.X = 0.0f;
                    dataid++;
                    Appdata.areas[i].p.Y = 0.0f; ;
                    dataid++;
                    Appdata.areas[i].p.Z = 0.0f;
                    dataid++;
                    Appdata.areas[i].sx = 0.1f;
                    dataid++;
                    Appdata.areas[i].sy = 0.1f;
                    dataid++;
                    Appdata.areas[i].sz =0.1f;
                    dataid++;
                    Appdata.areas[i].jtype = JointType.ShoulderCenter;
                    Appdata.areas[i].relatefix = false;
                    dataid++;
                    Appdata.areas[i].active = false;
                    dataid++;
                }
                // The key block gets its own try, so a bad key field resets only this key slot and
                // not the area already read.
                start = dataid;
                try {
                    Appdata.actkia[i].code = Convert.ToInt32(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.actkia[i].shift = Convert.ToBoolean(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.actkia[i].alt = Convert.ToBoolean(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.actkia[i].ctrl = Convert.ToBoolean(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.actkia[i].status = Convert.ToInt32(gclass.sepratestring(data, dataid));
                    dataid++;
                    Appdata.actkia[i].type = Convert.ToInt32(gclass.sepratestring(data, dataid));
                    dataid++;
                    // param is copied as raw text, so this field cannot fail a conversion.
                    Appdata.actkia[i].param = gclass.sepratestring(data, dataid);
                    dataid++;
                    // timel is never read from the record; it is always set to false when a
                    // profile is loaded.
                    Appdata.actkia[i].timel = false;
                }
                catch
                {
                    dataid = start;
                    Appdata.actkia[i].code = 0;
                    dataid++;
                    Appdata.actkia[i].shift = false;
                    dataid++;
                    Appdata.actkia[i].alt = false; ;
                    dataid++;
                    Appdata.actkia[i].ctrl = false;
                    dataid++;
                    Appdata.actkia[i].status = (int)Appreg.kstatus.noaction;
                    dataid++;
                    Appdata.actkia[i].type = 0;
                    dataid++;
                    Appdata.actkia[i].param = "";
                    dataid++;
                    Appdata.actkia[i].timel = false;
                }
            }
        }
        /// <summary>
        /// Applies one profile record to the form. Field 1 is the mode, 2 the mouse hand, 3 the
        /// sensitivity, 4 usma, 5 the action, 6 the area, 8 the track mode, 9 and 10 the window
        /// name and exe, 11 and 12 two checkboxes, 16 the zero-area radius, 61 the mouse mode and
        /// 62 the second sensitivity.
        /// </summary>
        private void setcontrolls(string data)
        {
            try
            {
                // Each combo read is wrapped on its own, so one missing or unusable field falls
                // back to index 0 without stopping the rest.
                CBmode.SelectedItem = gclass.sepratestring(data, 1);
            }
            catch
            {
                CBmode.SelectedIndex = 0;
            }
            try
            {
                CBmousehandsel.SelectedItem = gclass.sepratestring(data, 2);
            }
            catch
            {
                CBmousehandsel.SelectedIndex = 0;
            }
            // The getvalue helpers take the default to use as their third argument; trackbars
            // default to their Minimum and checkboxes to false.
            TBmtsen.Value = gclass.getvalueint(data,3, TBmtsen.Minimum);
            CBusma.Checked = gclass.getvaluebool(data,4, false);
            try
            {
                CBtrackmode.SelectedItem = gclass.sepratestring(data, 8);
            }
            catch
            {
                CBtrackmode.SelectedIndex = 0;
            }
            try
            {
                labwinname.Text = gclass.sepratestring(data, 9);
            }
            catch
            {
                labwinname.Text = "";
            }
            try
            {
                Labexeadd.Text = gclass.sepratestring(data, 10);
            }
            catch
            {
                Labexeadd.Text = "";
            }
            CBchkactw.Checked = gclass.getvaluebool(data, 11,false);
            CBctrltr.Checked = gclass.getvaluebool(data,12,false);
            TBzarad.Value = gclass.getvalueint(data,16, TBzarad.Minimum);
            try
            {
                CBmousemode.SelectedItem = gclass.sepratestring(data, 61);
            }
            catch
            {
                CBmousemode.SelectedIndex = 0;
            }
            TBmsensec.Value = gclass.getvalueint(data, 62, TBmsensec.Minimum);
            // Area and key data are loaded before CBactions and CBareaname are selected, so the
            // editors for the newly selected entries show the loaded values.
            loadactareadata(data);
            saveactkey = false;
            try
            {
                CBactions.SelectedItem = gclass.sepratestring(data, 5);
            }
            catch
            {
                CBactions.SelectedIndex = 0;
            }
            // The flag is armed again here, since no change event is raised when the index
            // stays the same.
            saveactkey = true;
            // The first area save after the new selection is skipped, so the previous profile's
            // panels are not written into the freshly loaded area.
            savearea = false;
            try
            {
                CBareaname.SelectedItem = gclass.sepratestring(data, 6);
            }
            catch
            {
                CBareaname.SelectedIndex = 0;
            }
            // Both refreshes run explicitly in case neither selection changed.
            showkeya();
            setareacontrols();
        }
        /// <summary>
        /// Builds the profile record that setcontrolls and loadactareadata parse. It is wrapped in
        /// square brackets, with the profile name first.
        /// </summary>
        private string getcontrolsinfo()
        {
            // Both editors are written to Appdata first so the record includes unsaved edits.
            // saveareacontrols still skips its write, and only re-arms itself, if savearea was
            // cleared.
            saveactionkey();
            saveareacontrols();
            string info, sep;
            string value;
            int i;
            sep = Appdata.strseprator;
            // The empty fields keep the indexes setcontrolls reads: 7 and 13 to 15 are blank, 16
            // holds TBzarad, and the trailing separators move to field 20.
            info = "[" + CBprofile.Text + sep + CBmode.Text + sep + CBmousehandsel.Text + sep + Convert.ToString(TBmtsen.Value) + sep + Convert.ToString(CBusma.Checked) + sep + CBactions.Text + sep +CBareaname.Text + sep + sep + CBtrackmode.Text + sep + labwinname.Text + sep + Labexeadd.Text + sep + Convert.ToString(CBchkactw.Checked) + sep + Convert.ToString(CBctrltr.Checked) + sep + sep + sep + sep + Convert.ToString(TBzarad.Value) + sep + sep + sep + sep;
            // Four rounds of 10 separators move from field 20 to field 60, so the mouse mode lands
            // in field 61 and TBmsensec in field 62.
            for (i = 0; i < 4; i++)
                info = info + sep + sep + sep + sep + sep + sep + sep + sep + sep + sep;
            // The trailing separator opens field 63, where the per-area blocks begin.
            info = info + sep + CBmousemode.Text + sep + Convert.ToString(TBmsensec.Value) + sep;
            for (i = 0; i < Appdata.areas.Count(); i++)
            {
                // The joint code is the reverse of loadactareadata's switch. relatefix is checked
                // first, so it gives 3 whatever the joint; a joint outside the two handled ones is
                // written as 0.
                value = "0";
                if (Appdata.areas[i].relatefix) value = "3";
                else if (Appdata.areas[i].jtype == JointType.ShoulderCenter) value = "1";
                else if (Appdata.areas[i].jtype == JointType.HipCenter) value = "2";
                info = info + Convert.ToString(Appdata.areas[i].p.X) + sep + Convert.ToString(Appdata.areas[i].p.Y) + sep + Convert.ToString(Appdata.areas[i].p.Z) + sep + Convert.ToString(Appdata.areas[i].sx) + sep + Convert.ToString(Appdata.areas[i].sy) + sep + Convert.ToString(Appdata.areas[i].sz) + sep + value + sep + Convert.ToString(Appdata.areas[i].active) + sep;
                // Seven key fields per area follow its eight area fields, 15 in all, in the order
                // loadactareadata reads them. timel is not written.
                info = info + Convert.ToString(Appdata.actkia[i].code) + sep + Convert.ToString(Appdata.actkia[i].shift) + sep + Convert.ToString(Appdata.actkia[i].alt) + sep + Convert.ToString(Appdata.actkia[i].ctrl) + sep + Convert.ToString(Appdata.actkia[i].status) + sep + Convert.ToString(Appdata.actkia[i].type) + sep + Convert.ToString(Appdata.actkia[i].param) + sep;
            }
            info = info + "]";
            return (info);
        }
        /// <summary>
        /// Swaps the key-name list for the chosen mode. Game mode hides the modifier checkboxes and
        /// the code box. Any other mode value leaves the list empty and the controls as they were.
        /// </summary>
        private void setmode(int mode)
        {
            Appdata.keymode = mode;
            CBkeya.Items.Clear();
            switch (mode)
            {
                case Appdata.keymodegame:
                    CBkeya.Items.AddRange(Appdata.gknames);
                    CBalta.Hide();
                    CBctrla.Hide();
                    CBshifta.Hide();
                    Labtypekeya.Hide();
                    TBcodea.Hide();
                    break;
                case Appdata.keymodenormal:
                    CBkeya.Items.AddRange(Appdata.vknames);
                    CBalta.Show();
                    CBctrla.Show();
                    CBshifta.Show();
                    Labtypekeya.Show();
                    TBcodea.Show();
                    break;
            }
            showkeya();
       }
        private void senddevicemsgtest(int keycode, bool shif, bool ctrl, bool alt, int mode)
        {
            string name = "";
            int i, s;
            switch (Appdata.keymode)
            {
                case Appdata.keymodegame:
                    // Key code ranges: below -100 is a special action, -1 to -100 a mouse button
                    // or wheel, and 0 and up a key looked up in the current mode's code table.
                    if (keycode < -100)
                        performspecialaction(keycode);
                    else if (keycode < 0)
                    {
                        switch (keycode)
                        {
                            case -1:
                                name = "Mouse left button";
                                break;
                            case -2:
                                name = "Mouse right button";
                                break;
                            case -3:
                                name = "Mouse middle button";
                                break;
                            case -4:
                                // A wheel entry gets a name only when getmousewheeldata returns a
                                // non-zero step count. Example: 2 gives "Mouse Wheel 2.". With 0
                                // nothing is logged.
                                s = getmousewheeldata();
                                if (s != 0)
                                    name = "Mouse Wheel " + Convert.ToString(s) + ".";
                                break;
                        }
                    }
                    else
                    {
                        // Linear search of the game code table; when no code matches, i ends at
                        // Count and name stays empty, so nothing is logged.
                        for (i = 0; i < Appdata.gkcodes.Count(); i++)
                            if (keycode == Appdata.gkcodes[i]) break;
                        if (i < Appdata.gkcodes.Count())
                            name = Appdata.gknames[i];
                    }
                    break;
                case Appdata.keymodenormal:
                    if (keycode < -100)
                        performspecialaction(keycode);
                    else if (keycode < 0)
                    {
                        switch (keycode)
                        {
                            case -1:
                                name = "Left mouse button";
                                break;
                            case -2:
                                name = "Right mouse button";
                                break;
                            case -3:
                                name = "Middle mouse button";
                                break;
                        }
                    }
                    else
                    {
                        // The normal-mode search starts at index 1. A code not in the table is
                        // shown as the character with that code.
                        for (i = 1; i < Appdata.vkcodes.Count(); i++)
                            if (keycode == Appdata.vkcodes[i]) break;
                        if (i < Appdata.vkcodes.Count())
                            name = Appdata.vknames[i];
                        else
                            name = Convert.ToString((char)keycode);
                    }
                    break;
            }
            if (name.Length > 0)
            {
                // A name ending in a full stop (the wheel entry) is logged without modifier or
                // press/release suffixes.
                if (name.Substring(name.Length - 1, 1) != ".")
                {
                    if (shif) name = name + " + SHIFT";
                    if (ctrl) name = name + " + CTRL";
                    if (alt) name = name + " + ALT";
                    switch (mode)
                    {
                        case Appdata.keymodeclick: name = name + " Cliked";
                            break;
                        case Appdata.keymodedown: name = name + " Pressed";
                            break;
                        case Appdata.keymodeup: name = name + " Released";
                            break;
                    }
                }
                LBtest.Items.Add(name);
                // Keeps only the six newest lines: adding a seventh removes the oldest.
                if (LBtest.Items.Count > 6) LBtest.Items.RemoveAt(0);
            }
        }
        /// <summary>
        /// Sends one key code as real input through SendInput, or passes it to senddevicemsgtest
        /// while CBtest is checked.
        /// </summary>
        private void senddevicemsg(int keycode, bool shif, bool ctrl, bool alt, int mode)
        {
            INPUT[] input = new INPUT[2];
            if (CBtest.Checked)
            {
                senddevicemsgtest(keycode, shif, ctrl, alt, mode);
                return;
            }
            // Both INPUT entries are set up as keyboard events with no timestamp; entry 1 is used
            // only by the game-mode release.
            input[0].type = 1;
            input[0].ki.time = 0;
            input[0].ki.wScan = 0;
            input[1].type = 1;
            input[1].ki.time = 0;
            input[1].ki.wScan = 0;
            switch (Appdata.keymode)
            {
                case Appdata.keymodegame:
                    if( keycode < -100)
                        performspecialaction(keycode);
                    else if (keycode < 0)
                    {
                        // Game mode passes no modifiers for mouse codes, so no Shift, Ctrl or Alt
                        // events go with the button.
                        sendmousemsg(keycode, false, false, false, mode);
                    }
                    else if (mode == Appdata.keymodedown)
                    {
                        // Key code 0 sends nothing in game mode.
                        if (keycode > 0)
                        {
                            // In game mode the keycode is sent as a scan code.
                            input[0].ki.dwFlags = KeyeventfScancode;
                            input[0].ki.wScan = (UInt16)keycode;
                            windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                        }
                    }
                    else if (mode == Appdata.keymodeup)
                    {
                        if (keycode > 0)
                        {
                            input[0].ki.dwFlags = KeyeventfScancode;
                            input[0].ki.wScan = (UInt16)keycode;
                            // Game-mode release sends a scan-code press and a key-up for the same
                            // code in one two-event SendInput call.
                            input[1].ki.dwFlags = KeyeventfScancode | KeyeventfKeyup;
                            input[1].ki.wScan = (UInt16)keycode;
                            windowsapi.SendInput(2, input, Marshal.SizeOf(input[0]));
                        }
                    }
                    else if (mode == Appdata.keymodeclick)
                    {
                        if (keycode > 0)
                        {
                            input[0].ki.dwFlags = KeyeventfScancode;
                            input[0].ki.wScan = (UInt16)keycode;
                            windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                            // A game-mode click sends only the press here and then calls
                            // addtimelimitstate with keytaptime.
                            addtimelimitstate(Appdata.keytaptime);
                        }
                    }
                    break;
                case Appdata.keymodenormal:
                    if (keycode < -100)
                        performspecialaction(keycode);
                    else if (keycode < 0)
                        sendmousemsg(keycode, shif, ctrl, alt, mode);
                    else
                        sendkeyboardmsg(keycode, shif, ctrl, alt, mode);
                    break;
            }
        }
        /// <summary>
        /// Sends a virtual-key event with the Shift, Ctrl and Alt virtual keys (0x10, 0x11, 0x12)
        /// pressed or released around it, according to the flags.
        /// </summary>
        private void sendkeyboardmsg(int keycode, bool shif, bool ctrl, bool alt, int mode)
        {
            INPUT[] input = new INPUT[1];
            input[0].type = 1;
            input[0].ki.time = 0;
            input[0].ki.wScan = 0;
            input[0].ki.dwFlags = 0;
            // Press order is modifiers first, then the key, so the key arrives with the modifiers
            // already down. A code of 0 sends only the modifiers.
            if ((mode == Appdata.keymodeclick) || (mode == Appdata.keymodedown))
            {
                if (shif)
                {
                    input[0].ki.wVk = 0x10;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (ctrl)
                {
                    input[0].ki.wVk = 0x11;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (alt)
                {
                    input[0].ki.wVk = 0x12;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (keycode > 0)
                {
                    input[0].ki.wVk = (UInt16)keycode;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                // Both click and down call addtimelimitstate with keytaptime; a click sends no
                // key-up here.
                addtimelimitstate(Appdata.keytaptime);
            }
            else if (mode == Appdata.keymodeup)
            {
                // Release order is the reverse: key first, then the modifiers. dwFlags stays
                // KeyeventfKeyup for all of them.
                if (keycode > 0)
                {
                    input[0].ki.wVk = (UInt16)keycode;
                    input[0].ki.dwFlags = KeyeventfKeyup;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (shif)
                {
                    input[0].ki.wVk = 0x10;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (ctrl)
                {
                    input[0].ki.wVk = 0x11;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (alt)
                {
                    input[0].ki.wVk = 0x12;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
            }
        }
        /// <summary>
        /// Sends a mouse button or wheel event with optional modifier keys. A click sends the press
        /// and the release in one call. Down and up send one half each.
        /// </summary>
        private void sendmousemsg(int keycode, bool shif, bool ctrl, bool alt, int mode)
        {
            INPUT[] input = new INPUT[1];
            input[0].mi.dy = 0;
            input[0].mi.dx = 0;
            input[0].type = 1;
            input[0].ki.time = 0;
            input[0].ki.wScan = 0;
            input[0].ki.dwFlags = 0;
            if ((mode == Appdata.keymodeclick) || (mode == Appdata.keymodedown))
            {
                // sent stays true except for a wheel with zero steps, which sends nothing for the
                // press half.
                bool sent = true;
                if (shif)
                {
                    input[0].ki.wVk = 0x10;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (ctrl)
                {
                    input[0].ki.wVk = 0x11;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (alt)
                {
                    input[0].ki.wVk = 0x12;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                // Switches the same INPUT to mouse type. MouseeventfMove with dx and dy at 0 goes
                // with each button flag; dx is cleared of the modifier's wVk.
                input[0].type = 0;
                input[0].mi.dx = 0;
                switch (keycode)
                {
                    case -1:
                        // Each keycode gets a standard Win32 down flag here and the matching up
                        // flag in the release half: -1 left, -2 right, -3 middle.
                        input[0].mi.dwFlags = MouseeventfMove | 0x0002;
                        break;
                    case -2:
                        input[0].mi.dwFlags = MouseeventfMove | 0x0008;
                        break;
                    case -3:
                        input[0].mi.dwFlags = MouseeventfMove | 0x0020;
                        break;
                    case -4:
                        // The wheel amount is the step count times 120, the standard Win32 wheel
                        // unit. Example: 3 steps gives mouseData 360.
                        input[0].mi.dwFlags = MouseeventfMove | 0x0800;
                        int d = getmousewheeldata();
                        if (d != 0)
                            input[0].mi.mouseData = (uint)(d * 120);
                        else
                            sent = false;
                        break;
                }
                if (sent)
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
            }
            // Runs for click as well as up, so a click releases the button and the modifiers right
            // after pressing them.
            if ((mode == Appdata.keymodeclick) || (mode == Appdata.keymodeup))
            {
                input[0].type = 0;
                switch (keycode)
                {
                    case -1:
                        input[0].mi.dwFlags = MouseeventfMove | 0x0004;
                        break;
                    case -2:
                        input[0].mi.dwFlags = MouseeventfMove | 0x0010;
                        break;
                    case -3:
                        input[0].mi.dwFlags = MouseeventfMove | 0x0040;
                        break;
                }
                // The wheel has no button to release; its steps go out with the press above.
                if (keycode != -4)
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                // Switches back to the keyboard type to release the modifiers as key-up events.
                input[0].type = 1;
                input[0].ki.dwFlags = KeyeventfKeyup;
                if (shif)
                {
                    input[0].ki.wVk = 0x10;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (ctrl)
                {
                    input[0].ki.wVk = 0x11;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
                if (alt)
                {
                    input[0].ki.wVk = 0x12;
                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                }
            }
        }
        /// <summary>
        /// Saves the current profile, starts the sensor and chooses an analysis mode. The main tab
        /// control stays disabled while the sensor runs.
        /// </summary>
        private unsafe void startsimulation()
        {
            // appstatestartsim marks startup in progress until appstaterunnig is set. DoEvents lets
            // the status text repaint before the sensor starts, which can block.
            Appdata.appstate = Appdata.appstatestartsim;
            // The profile is saved before anything else, so the record matches what the run uses.
            saveprofile(CBprofile.SelectedIndex);
            TBCmain.Enabled = false;
            labels.Text = "Starting Kinect Sensor.";
            Btnstartstop.Enabled = false;
            // Click timers and the test log are cleared so nothing from an earlier run carries
            // over.
            cliktimercnt.Clear();
            cliktimerid.Clear();
            LBtest.Items.Clear();
            Application.DoEvents();
            iniactions();
            targetwindowhan = IntPtr.Zero;
            // If this fails, only the tab control is re-enabled and the mode is left unset.
            // appstate still ends as appstaterunnig below.
            if (Initializesensor())
            {
                Btnstartstop.Text = "Stop";
                labels.Text = "Kinect Sensor started.";
                // Mode precedence: the record tab first, then a pending start command
                // (startsendcmdid >= 0), then the player-size check, then getfixpos, and otherwise
                // normal message sending. Recording always turns test mode off.
                if (TBCmain.SelectedTab == TBrecord)
                {
                    if (CBtest.Checked) CBtest.Checked = false;
                    analyzemode = Appdata.analmoderecord;
                    recordstate = 0;
                }
                else if (startsendcmdid >= 0)
                {
                    analyzemode = Appdata.analmodektoi;
                    labels.Text = "Waiting for start command.";
                }
                else if (CBgetplsize.Checked)
                {
                    analyzemode = Appdata.analmodegetplsize;
                }
                else if (getfixpos)
                {
                    analyzemode = Appdata.analmodegetfix;
                }
                else
                {
                    analyzemode = Appdata.analmodesendmsg;
                }
                // Mouse settings and the current key editor are applied after the mode is chosen
                // and before tracking starts.
                setmouseprpt();
                saveactionkey();
                // The form is minimized only when real input will be sent, appactivated is set and
                // test mode is off.
                if ((analyzemode == Appdata.analmodesendmsg) && (appactivated && (!CBtest.Checked)))
                {
                    WindowState = FormWindowState.Minimized;
                }
                if (CBctrltr.Checked)
                    Program.frmctrltr.inictrltracking();
            }
            else
            {
                labels.Text = "Kinect Sensor not found.";
                TBCmain.Enabled = true;
            }
            Btnstartstop.Enabled = true;
            Labfps.Text = "";
            // The FPS timer runs only in test mode.
            if (CBtest.Checked) Timerfps.Enabled = true;
            Appdata.appstate = Appdata.appstaterunnig;
        }
        /// <summary>
        /// Stops the timers before the sensor so no tick runs against a stopped sensor, then resets
        /// the UI to Ready. Recording and control tracking are stopped only if they are in use.
        /// </summary>
        private void stopsimulation()
        {
            labels.Text = "Stoping Kinect Sensor.";
            Timergen.Enabled = false;
            Timerfps.Enabled = false;
            Application.DoEvents();
            // DoEvents on either side lets the status text repaint and pending messages run before
            // and after the sensor is shut down.
            uninitializesensor();
            Application.DoEvents();
            finactions();
            Btnstartstop.Text = "Start";
            labels.Text = "Ready.";
            TBCmain.Enabled = true;
            if (TBCmain.SelectedTab == TBrecord)
            {
                stoprecordingpoints();
            }
            if (CBctrltr.Checked)
                Program.frmctrltr.stopctrltracking();
        }
        /// <summary>
        /// Only stateini is handled. It fills the game key list and puts each combo at its starting
        /// index.
        /// </summary>
        private void updatecontrols(int state)
        {
            switch (state)
            {
                case Appdata.stateini:
                    CBkeya.Items.AddRange(Appdata.gknames);
                    // Index 2 selects no mouse hand: setmouseprpt's default branch leaves
                    // mousehandselected false.
                    CBmousehandsel.SelectedIndex = 2;
                    CBkeya.SelectedIndex = 0;
                    CBactions.SelectedIndex = 0;
                    CBmode.SelectedIndex = 0;
                    CBmousemode.SelectedIndex = 0;
                    CBareaname.SelectedIndex = 0;
                    CBtrackmode.SelectedIndex = 0;
                    CBmwheeld.SelectedIndex = 0;
                    break;

            }
        }
        /// <summary>
        /// Loads the area names into both combos. CBactions gets every name except the last two, so
        /// its indexes match CBareaname's for the entries it has.
        /// </summary>
        private void loadstringcontrols()
        {
            int i;
            for (i = 0; i < Appdata.areanames.Count(); i++)
                CBareaname.Items.Add(Appdata.areanames[i]);
            for (i = 0; i < Appdata.areanames.Count() - 2; i++)
                CBactions.Items.Add(Appdata.areanames[i]);
        }
        /// <summary>
        /// Startup sequence. The order matters: the name lists are loaded before the arrays are
        /// sized, and the stored settings are applied before the profiles are read.
        /// </summary>
        private void initializeapp()
        {
            // appstateini stops saveareacontrols from writing while the controls are filled in.
            Appdata.appstate = Appdata.appstateini;
            Program.createforms();
            // CBareaname has to be filled first, because its item count sets the sizes of the
            // specialact, actkia and areas arrays below; each area index is also a key slot index.
            loadstringcontrols();
            Labxy.MouseWheel += labxysareamousewheel;
            Labyz.MouseWheel += labyzsareamousewheel;
            saveprf = true;
            savearea = true;
            Appdata.appdatapath = getappdatapath();
            // regval gets one slot per name in regnames before Appreg.loadsettings fills it.
            Appdata.regval = new string[Appdata.regnames.Length];
            inirecordcontrols();
            Appdata.specialact = new int[CBareaname.Items.Count];
            Appdata.actkia = new keyinfo[CBareaname.Items.Count];
            Appdata.areas = new Area[CBareaname.Items.Count];
            Appreg.loadsettings();
            Appreg.setvalues();
            updatecontrols(Appdata.stateini);
            // Screen height and width are taken from the primary screen only.
            var area = Screen.PrimaryScreen.Bounds;
            Appdata.screenh = area.Height;
            Appdata.screenw = Screen.PrimaryScreen.Bounds.Width;
            // Profiles are loaded last, so their controls override the defaults set by
            // updatecontrols.
            iniprofiles();
            // A saved user size is applied only when its flag is "1".
            if (Appdata.regval[(int)Appreg.regrefname.autoshow] == "1")
            {
                showusersize(Convert.ToInt32(Appdata.regval[(int)Appreg.regrefname.playersize]), Convert.ToInt32(Appdata.regval[(int)Appreg.regrefname.playershcenter]), Convert.ToInt32(Appdata.regval[(int)Appreg.regrefname.playerhipcenter]));
            }
            // saveactkey is armed and appstate set to running only once every control is filled.
            saveactkey = true;
            Appdata.appstate = Appdata.appstaterunnig;
        }
        /// <summary>
        /// Copies the mouse settings from the form into the fields used while tracking.
        /// </summary>
        private void setmouseprpt()
        {
            Appdata.zeroarearad = TBzarad.Value;
            float sen = TBmtsen.Value;
            float msec = TBmsensec.Value;
            mousehandselected = true;
            // Index 0 is the right hand and index 1 the left. Any other index keeps HandRight only
            // as a placeholder and turns mouse control off.
            switch (CBmousehandsel.SelectedIndex)
            {
                case 0:
                    Appdata.mousehand = JointType.HandRight;
                    break;
                case 1:
                    Appdata.mousehand = JointType.HandLeft;
                    break;
                default:
                    Appdata.mousehand = JointType.HandRight;
                    mousehandselected = false;
                    break;
            }
            if (mousehandselected)
            {
                mousepoints = 0;
                // The averaging point count comes from registry value slot 1. Convert.ToInt32
                // throws if that slot is not numeric.
                mousemoveavgpoints = Convert.ToInt32(Appdata.regval[1]);
                // The combo index is shifted by one, so mouse modes are numbered 1 to 3.
                mousemovemode = CBmousemode.SelectedIndex + 1;
                mouseareaind = CBareaname.FindStringExact("Mouse First");
                mouseareaindsec = CBareaname.FindStringExact("Mouse Second");
                // Each mode scales both sensitivities by its own factor: 32767 in mode 1, 10 in
                // mode 2 with Y negated, and 1000 in mode 3. Example: sen 5 in mode 2 gives X 50
                // and Y -50.
                switch (mousemovemode)
                {
                    case 1:
                        mousescrmulx = sen * 32767;
                        mousescrmuly = sen * 32767;
                        mousesecmx = msec * 32767;
                        mousesecmy = msec * 32767;
                        break;
                    case 2:
                        mousescrmulx = sen * 10;
                        mousescrmuly = sen * -10;
                        mousesecmx = msec * 10;
                        mousesecmy = msec * -10;
                        break;
                    case 3:
                        mousescrmulx = sen * 1000;
                        mousescrmuly = sen * 1000;
                        mousesecmx = msec * 1000;
                        mousesecmy = msec * 1000;
                        break;
                }
            }
        }
    }
}
