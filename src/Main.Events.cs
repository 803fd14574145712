/*
 * Turns tracked Kinect skeletons into mouse and keyboard input and handles the main form's events.
 * SensorSkeletonFrameReady receives each skeleton frame, follows one tracking id, and dispatches
 * that skeleton according to analyzemode. In send mode it calls movemouse, which maps the mouse
 * hand's offset inside a configured area to SendInput mouse events. Timerclik later releases or
 * repeats keys counted down in the parallel lists cliktimercnt and cliktimerid. The remaining
 * handlers save and load profiles through profilemgr, and let the user drag, resize and
 * wheel-scale the Panxy and Panyz boxes, whose vertical position and size are kept in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices; // for dll
using Microsoft.Kinect;
using System.IO;

namespace KTOI
{
    public partial class Main : Form
    {
        /// <summary>
        /// Runs once per processed frame. It finds the hand's offset from the primary area's centre
        /// and tests whether the hand is inside that box. It optionally tests a secondary area,
        /// whose multipliers then replace the primary ones. A depth-change gate can hold all
        /// movement back, and only then does mousemovemode choose how the offset becomes a
        /// SendInput event.
        /// </summary>
        void movemouse(Skeleton skel)
        {
            INPUT[] mouseEvent = new INPUT[1];
            // Type 0 selects the mouse member of the INPUT union; the keyboard events in Timerclik
            // use type 1.
            mouseEvent[0].type = 0;
            float xdif;
            float ydif;
            float zdif;
            SkeletonPoint dif;
            SkeletonPoint pos;
            Joint joint;
            bool mousepos = false;
            int tempx;
            int tempy;
            // These starting multipliers are set again after the primary test, so their value here
            // has no effect.
            float tmcalcx = mousescrmulx;
            float tmcalcy = mousescrmuly;
            int temparea;
            int temparead;
            int posz;

            // temparea records where the hand is: 0 outside both areas, 1 in the primary area, 2
            // in the secondary one. Mode 3 compares it with lastmouseare to detect an area switch.
            temparea = 0;

            // primary hand area

            if (Appdata.areas[mouseareaind].relatefix)
            {
                // With relatefix set, the area's centre is taken from fixpos via gclass.addsp
                // instead of from a skeleton joint, so it stays put while the body moves.
                pos = gclass.addsp(fixpos, Appdata.areas[mouseareaind].p);
            }
            else
            {
                joint = skel.Joints[Appdata.areas[mouseareaind].jtype];
                pos = gclass.addsp(joint.Position, Appdata.areas[mouseareaind].p);
            }

            // joint is reused here for the mouse hand, so dif becomes the hand's position relative
            // to the area centre.
            joint = skel.Joints[Appdata.mousehand];

            dif = gclass.subsp(joint.Position, pos);


            // Doubling the offset and comparing it with the full size tests |offset| < size/2 on
            // each axis, a box centred on pos. For example, with sx 0.4, dif.X 0.15 gives 0.3 <
            // 0.4 (inside) and dif.X 0.25 gives 0.5 (outside). A point exactly on a face counts as
            // outside.
            if (Math.Abs(2 * dif.X) < Appdata.areas[mouseareaind].sx && Math.Abs(2 * dif.Y) < Appdata.areas[mouseareaind].sy && Math.Abs(2 * dif.Z) < Appdata.areas[mouseareaind].sz)
            {

                mousepos = true;
                temparea = 1;
            }

            // The offsets used for movement are always those from the primary area's centre. A
            // match in the secondary area changes only the multipliers and temparea. Z is negated,
            // so a hand moving toward the sensor, where Kinect Z shrinks, gives a growing zdif.
            xdif = dif.X;
            ydif = dif.Y;
            zdif = -1 * dif.Z;
            tmcalcx = mousescrmulx;
            tmcalcy = mousescrmuly;

            // check for secondary area

            if (CBusma.Checked)
            {
                if (Appdata.areas[mouseareaindsec].relatefix)
                {
                    pos = gclass.addsp(fixpos, Appdata.areas[mouseareaindsec].p);
                }
                else
                {
                    joint = skel.Joints[Appdata.areas[mouseareaindsec].jtype];
                    pos = gclass.addsp(joint.Position, Appdata.areas[mouseareaindsec].p);
                }

                dif = gclass.subsp(skel.Joints[Appdata.mousehand].Position, pos);


                // The secondary test runs after the primary one, so a hand inside both boxes takes
                // the secondary multipliers and temparea 2.
                if (Math.Abs(2 * dif.X) < Appdata.areas[mouseareaindsec].sx && Math.Abs(2 * dif.Y) < Appdata.areas[mouseareaindsec].sy && Math.Abs(2 * dif.Z) < Appdata.areas[mouseareaindsec].sz)
                {

                    mousepos = true;
                    tmcalcx = mousesecmx;
                    tmcalcy = mousesecmy;
                    temparea = 2;
                }
            }

            // Depth is scaled to whole units of 1/200; for example, zdif 0.1 gives posz 20.
            posz = (int)(200 * zdif);


            // mousezctrl adds up frame-to-frame depth change and gates movement. A jump above 50
            // clears it at once, so movement continues. A smaller push, say from 20 to 45, raises
            // it to 25 and then decays by one per frame, so movement pauses for about 24 frames.
            mousezctrl = Math.Abs(mousez - posz) + mousezctrl;

            if (mousezctrl > 50)
            {
                mousez = posz;
                mousezctrl = 0;
            }

            if (mousezctrl > 0) mousezctrl--;

            // Shows the current gate value in the status label on every frame.
            labels.Text = mousezctrl.ToString();

            // Movement is sent only while the gate is 0 or 1.
            if (mousezctrl < 2)
            {
                switch (mousemovemode)
                {
                    case 1: // absolute mapping
                        if (mousepos)
                        {
                            mouseEvent[0].mi.dwFlags = MouseeventfAbsolute |
                            MouseeventfMove;

                            // Absolute moves centre on 32767, the middle of the 0–65535 range that
                            // SendInput uses for absolute coordinates. Y is negated because
                            // skeleton Y grows upward while screen Y grows downward. For example,
                            // xdif 0.1 with tmcalcx 100000 gives 42767.
                            tempx = (int)(xdif * tmcalcx) + 32767;
                            tempy = -1 * (int)(ydif * tmcalcy) + 32767;

                            // This is a running average whose weight grows up to
                            // mousemoveavgpoints: new = (old*n + sample)/(n+1) in integer
                            // arithmetic. For example, with n 3, old 40000 and sample 44000, the
                            // result is (120000+44000)/4 = 41000.
                            if (mousepoints < mousemoveavgpoints) mousepoints++;
                            mousex = (mousex * mousepoints + tempx) / (mousepoints + 1);
                            mousey = (mousey * mousepoints + tempy) / (mousepoints + 1);

                            mouseEvent[0].mi.dx = mousex;
                            mouseEvent[0].mi.dy = mousey;
                            windowsapi.SendInput(1, mouseEvent, Marshal.SizeOf(mouseEvent[0]));
                        }

                        break;

                    // Relative mode acts like a joystick: each frame moves the cursor in
                    // proportion to the hand's offset, so holding the hand off-centre keeps the
                    // cursor moving.
                    case 2: // relative

                        if (mousepos)
                        {
                            tempx = (int)(Appdata.buttonmulx * xdif);
                            tempy = (int)(Appdata.buttonmuly * ydif);
                            // The dead zone is tested with buttonmulx/buttonmuly, but the motion
                            // uses the area multipliers. For example, zeroarearad 10 gives a
                            // threshold of 5: a scaled offset of 7 moves on that axis and 3 sends
                            // 0. Each axis is tested on its own.
                            temparead = Appdata.zeroarearad / 2;

                            mouseEvent[0].mi.dx = 0;
                            mouseEvent[0].mi.dy = 0;

                            if (tempx > temparead || tempx < -1 * temparead)
                            {
                                mouseEvent[0].mi.dx = Convert.ToInt32(xdif * tmcalcx);
                            }
                            if (tempy > temparead || tempy < -1 * temparead)
                            {
                                mouseEvent[0].mi.dy = Convert.ToInt32(ydif * tmcalcy);
                            }
                            // Without the absolute flag, dx and dy are read as a relative move.
                            mouseEvent[0].mi.dwFlags = MouseeventfMove;
                            windowsapi.SendInput(1, mouseEvent, Marshal.SizeOf(mouseEvent[0]));
                        }

                        break;

                    // Mode 3 moves by the change in the averaged hand position between frames.
                    // tempx and tempy keep the previous average before it is updated. The update
                    // happens even when the hand is outside every area.
                    case 3: // relative with delta measurment

                        tempx = mousex;
                        tempy = mousey;

                        if (mousepoints < mousemoveavgpoints) mousepoints++;

                        mousex = (mousex * mousepoints + (int)(xdif * tmcalcx)) / (mousepoints + 1);
                        mousey = (mousey * mousepoints + (int)(ydif * tmcalcy)) / (mousepoints + 1);

                        if (mousepos)
                        {
                            // lastmouseare changes only here, so leaving an area and coming back
                            // to the same one does not trigger this reset.
                            if (lastmouseare != temparea)       // if last area was different, set last values to the ones now get so that there will be no big jump
                            {
                                tempx = 0;
                                tempy = 0;
                                mousex = 0;
                                mousey = 0;
                                mousepoints = 1;
                                lastmouseare = temparea;
                            }
                            // Events are held back until the average has refilled. For example,
                            // with mousemoveavgpoints 4, a reset sets mousepoints to 1, and the
                            // counts 2 and 3 on the next frames send nothing; the first move goes
                            // out on the third frame after the reset.
                            if (mousepoints >= mousemoveavgpoints)
                            {
                                mouseEvent[0].mi.dx = mousex - tempx;
                                // The dy difference is reversed relative to dx so that raising the
                                // hand moves the cursor up the screen.
                                mouseEvent[0].mi.dy = tempy - mousey;
                                mouseEvent[0].mi.dwFlags = MouseeventfMove;
                                // With CBctrltr checked and frmctrltr.cursurnewpos set, cursor
                                // placement goes to frmctrltr.movemouse and this frame's delta is
                                // dropped. Otherwise, while mouseisinctrl is set, the delta is
                                // divided by ctrltrmousemovediv. Integer division truncates toward
                                // zero, so 7/3 and -7/3 give 2 and -2.
                                if (CBctrltr.Checked)
                                {
                                    if (Program.frmctrltr.cursurnewpos)
                                    {
                                        Program.frmctrltr.movemouse();
                                    }
                                    else
                                    {
                                        if (Program.frmctrltr.mouseisinctrl)
                                        {
                                            mouseEvent[0].mi.dx /= Appdata.ctrltrmousemovediv;
                                            mouseEvent[0].mi.dy /= Appdata.ctrltrmousemovediv;
                                        }
                                        windowsapi.SendInput(1, mouseEvent, Marshal.SizeOf(mouseEvent[0]));
                                    }
                                }
                                else
                                {
                                    windowsapi.SendInput(1, mouseEvent, Marshal.SizeOf(mouseEvent[0]));
                                }
                            }
                        }
                        else
                        {
                            // Outside every area the warm-up count restarts, so re-entering waits
                            // for the average to refill before any move is sent.
                            mousepoints = 1;
                        }
                        break;
                }
            }

            // mousez is updated on every frame, whether or not movement was sent, so the next gate
            // step measures change from this frame.
            mousez = posz;

        }
        /// <summary>
        /// Takes the first connected sensor and builds smoothing parameters from Appdata.regval. It
        /// sets near/seated or default tracking and the matching minimum head distance, then
        /// enables the skeleton stream and starts the sensor. It returns false when no sensor is
        /// available or Start throws an IOException.
        /// </summary>
        bool Initializesensor()
        {
            foreach (var potentialSensor in KinectSensor.KinectSensors)
            {
                if (potentialSensor.Status == KinectStatus.Connected)
                {
                    sensor = potentialSensor;
                    break;
                }
            }

            if (null == sensor)
            {
                return false;
            }


            TransformSmoothParameters nsp = new TransformSmoothParameters();
            nsp.Correction = (float)Convert.ToDouble(Appdata.regval[15]);
            nsp.JitterRadius = (float)Convert.ToDouble(Appdata.regval[16]);
            nsp.MaxDeviationRadius = (float)Convert.ToDouble(Appdata.regval[17]);
            nsp.Prediction = (float)Convert.ToDouble(Appdata.regval[18]);
            nsp.Smoothing = (float)Convert.ToDouble(Appdata.regval[19]);

            if ((sensor != null) && (sensor.DepthStream != null) && (sensor.SkeletonStream != null))
            {
                // Only index 1 selects near range with seated tracking; any other index uses
                // default range and full-body tracking. Each mode reads its own minimum distance
                // for the head check in SensorSkeletonFrameReady.
                if (CBtrackmode.SelectedIndex == 1)
                {
                    sensor.DepthStream.Range = DepthRange.Near;
                    sensor.SkeletonStream.EnableTrackingInNearRange = true;
                    sensor.SkeletonStream.TrackingMode = SkeletonTrackingMode.Seated;
                    mindisfromsensore = (float)Convert.ToDouble(Appdata.regval[24]);
                }
                else
                {
                    sensor.DepthStream.Range = DepthRange.Default;
                    sensor.SkeletonStream.EnableTrackingInNearRange = false;
                    sensor.SkeletonStream.TrackingMode = SkeletonTrackingMode.Default;
                    mindisfromsensore = (float)Convert.ToDouble(Appdata.regval[23]);
                }
            }
            try
            {
                // If the stream rejects these parameters, the catch shows a message and enables
                // the stream with its default smoothing instead.
                sensor.SkeletonStream.Enable(nsp);
            }
            catch
            {
                MessageBox.Show("Cannot set Kinect Smooth Parameters using default values.");
                sensor.SkeletonStream.Enable();
            }

            // sfreventset makes sure the handler is attached only once across repeated
            // initialisations; a second subscription would process every frame twice.
            if (!sfreventset)
            {
                sensor.SkeletonFrameReady += SensorSkeletonFrameReady;
                sfreventset = true;
            }


            try
            {
                // An IOException from Start clears sensor, so the method returns false and
                // uninitializesensor skips Stop. Other exceptions are not caught here.
                sensor.Start();
            }
            catch (System.IO.IOException)
            {
                sensor = null;
                labels.Text = "Sensor initialization Error";
            }

            if (null == sensor)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Stops the sensor if one is set, and leaves the field assigned.
        /// </summary>
        void uninitializesensor()
        {
            if (null != sensor)
            {
                sensor.Stop();
            }
        }
        /// <summary>
        /// Completes the naming step that Btnnewprf starts. A non-empty typed name stores the
        /// current control state as a new profile and returns the combo box to list-only selection.
        /// The button goes back to "New profile" and the list is refreshed. An empty name only
        /// shows a prompt.
        /// </summary>
        void runsaveprofilecommand()
        {
            if (CBprofile.Text.Length > 0)
            {
                profilemgr.savenewprofile(getcontrolsinfo());
                CBprofile.DropDownStyle = ComboBoxStyle.DropDownList;
                Btnnewprf.Text = "New profile";
                updateprofiles();
            }
            else
            {
                MessageBox.Show("Please type a name for the profile", "KTOI");
            }
        }
        /// <summary>
        /// Application setup is done entirely by initializeapp when the form loads.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            initializeapp();
        }
        private void SensorSkeletonFrameReady(object sender, SkeletonFrameReadyEventArgs e)
        {
            // Counts every frame event, including those whose frame could not be opened; Timerfps
            // displays and clears the count.
            framepersec++;

            using (SkeletonFrame skeletonFrame = e.OpenSkeletonFrame())
            {
                // When OpenSkeletonFrame returns null, the skeletons array from the previous event
                // is processed again.
                if (null != skeletonFrame)
                {
                    skeletons = new Skeleton[skeletonFrame.SkeletonArrayLength];
                    skeletonFrame.CopySkeletonDataTo(skeletons);
                }
            }

            if (skeletons.Length != 0)
            {
                foreach (Skeleton skel in skeletons)
                {
                    if (skel.TrackingState == SkeletonTrackingState.Tracked)
                    {

                        // Only the skeleton whose TrackingId matches activeuserid drives input.
                        // Every other tracked skeleton adds one to activeuseridchcnt, and after
                        // more than 12 such hits the id moves to that skeleton. Processing the
                        // active user resets the count, so a second person beside a present user
                        // rarely takes over.
                        if (activeuserid == skel.TrackingId)
                        {

                            // A user whose head is not farther than mindisfromsensore is ignored,
                            // and the takeover count is not reset in that case.
                            if (skel.Joints[JointType.Head].Position.Z > mindisfromsensore)
                            {

                                skelactive = skel;
                                activeuseridchcnt = 0;

                                switch (analyzemode)
                                {

                                    case Appdata.analmodesendmsg:

                                        // Mouse control runs only when a mouse hand has been
                                        // chosen, but action detection and execution run on every
                                        // accepted frame.
                                        if (mousehandselected) movemouse(skel);
                                        checkforactions(skel);
                                        performactions();
                                        break;

                                    case Appdata.analmodektoi:

                                        // A negative startsendcmdid means no single command is
                                        // selected, so nothing is checked in this mode.
                                        if (startsendcmdid >= 0)
                                        {
                                            checkforactionspecific(skel, startsendcmdid);
                                            performactionspecific(startsendcmdid);
                                        }
                                        break;

                                    case Appdata.analmodegetfix:

                                        getfixposition(skel);
                                        break;

                                    case Appdata.analmodegetplsize:

                                        getplayersize(skel);
                                        break;

                                    case Appdata.analmoderecord:

                                        recordnewaction(skel);
                                        break;

                                }
                            }

                        }
                        else
                        {
                            activeuseridchcnt++;
                            if (activeuseridchcnt > 12)
                            {
                                activeuserid = skel.TrackingId;
                            }
                        }
                    }
                }
            }
        }
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {

            // The state is set before the saves; saveprofile refuses to save only in appstateini,
            // so the closing save still goes through.
            Appdata.appstate = Appdata.appstateterminating;
            uninitializesensor();

            // The profile is saved before the registry settings.
            saveprofile(CBprofile.SelectedIndex); // save application settings in profile

            Appreg.savesettings(); // save special settings in registry

        }
        private void Btnstartstop_Click(object sender, EventArgs e)
        {
            // The button caption doubles as the run state: "Start" starts, and any other caption
            // stops.
            if (Btnstartstop.Text == "Start")
            {
                startsimulation();
            }
            else
            {
                stopsimulation();
            }
        }
        private void TBmtsen_ValueChanged(object sender, EventArgs e)
        {
            setmouseprpt();
        }
        private void CBmode_SelectedIndexChanged(object sender, EventArgs e)
        {
            setmode(CBmode.SelectedIndex);
        }
        private void Btnnewprf_Click(object sender, EventArgs e)
        {
            // The button has two states. In "New profile" state it saves the current profile,
            // clears the controls and makes the combo editable for typing a name. "Save profile"
            // then finishes through runsaveprofilecommand, which Enter in the combo also triggers.
            if (Btnnewprf.Text == "Save profile")
            {
                runsaveprofilecommand();
            }
            else
            {
                saveprofile(CBprofile.SelectedIndex);
                resetallcontrols();
                CBprofile.DropDownStyle = ComboBoxStyle.DropDown;
                CBprofile.Focus();
                Btnnewprf.Text = "Save profile";
            }
        }
        /// <summary>
        /// Returns false when a guard skips the save. It returns true once past the guards, even if
        /// nothing changed or no name was typed.
        /// </summary>
        bool saveprofile(int prfindex)
        {
            string temp;

            // No profile saves happen in appstateini. The first call after saveprf has been
            // cleared only re-arms it and skips that save.
            if (Appdata.appstate == Appdata.appstateini) return false;
            if (!saveprf) { saveprf = true; return false; }
            // An index of -1 means the combo holds typed text that is not yet in the list, so a
            // non-empty name is saved as a new profile.
            if (prfindex == -1)
            {
                if (CBprofile.Text.Length > 0)
                {
                    profilemgr.savenewprofile(getcontrolsinfo());
                    CBprofile.DropDownStyle = ComboBoxStyle.DropDownList;
                    Btnnewprf.Text = "New profile";
                    updateprofiles();
                }
            }
            else
            {
                temp = getcontrolsinfo();
                // Before the comparison, the control state is passed through gclass.replacestring
                // with the list item's name.
                temp = gclass.replacestring(temp, Convert.ToString(CBprofile.Items[prfindex]), 0);
                // The file is rewritten only when the stored text differs, so switching profiles
                // without edits does not touch the file.
                if (profilemgr.profiles[prfindex] != temp)
                {
                    profilemgr.profiles[prfindex] = temp;
                    profilemgr.saveprofilestofile();
                }
            }

            return true;
        }
        private void CBprofile_SelectedIndexChanged(object sender, EventArgs e)
        {
            int tempind;

            tempind = lastselectedprofile;
            // The previously shown profile is saved before the new one's values overwrite the
            // controls. The count check skips an index that deletion has pushed past the end of
            // the list.
            if (tempind != -1 && tempind < CBprofile.Items.Count) saveprofile(tempind); // save last profile setting
            if (CBprofile.SelectedIndex != -1)
            {
                lastselectedprofile = CBprofile.SelectedIndex;
                setcontrolls(profilemgr.profiles[CBprofile.SelectedIndex]);
            }

        }
        private void Btndeleteprf_Click(object sender, EventArgs e)
        {
            if (CBprofile.SelectedIndex != -1)
            {
                // The list is refreshed whether or not a profile was deleted.
                profilemgr.deleteprofile(CBprofile.SelectedIndex);
            }
            updateprofiles();
        }
        private void CBareaname_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This save runs before lastselareaname is updated, so it happens while the index
            // still points at the area being left.
            saveareacontrols(); // save latest area shape before eaving it

            if (CBareaname.SelectedIndex != -1)
            {
                setareacontrols();

                lastselareaname = CBareaname.SelectedIndex;
            }
        }
        private void CBactions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mono raises this with -1 when the selected action is removed (deleterecdata).
            if (CBactions.SelectedIndex == -1)
                return;
            saveactionkey();
            showkeya();
        }
        private void CBkeya_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When checkforactionkeylimits rejects the choice, the selection returns to item 0.
            // That change raises this handler again with index 0, unless the index was already 0.
            setactionpan();
            if (checkforactionkeylimits())
            {
                if (TBcodea.Visible)
                {
                    // The code box is usable only for item 0; picking any other key clears and
                    // disables it.
                    if (CBkeya.SelectedIndex == 0)
                    {
                        TBcodea.Enabled = true;
                    }
                    else
                    {
                        TBcodea.Text = "";
                        TBcodea.Enabled = false;
                    }
                }
            }
            else// return back
            {
                CBkeya.SelectedIndex = 0;
            }

        }
        private void TBcodea_TextChanged(object sender, EventArgs e)
        {
            // Every edit of the code box goes through chacktextboxforonechar.
            chacktextboxforonechar(TBcodea);

        }
        private void Main_Activated(object sender, EventArgs e)
        {
            appactivated = true;

        }

        private void Main_Deactivate(object sender, EventArgs e)
        {
            // When the form loses activation and CBgtinfo is checked, learnwindowinfo is called.
            appactivated = false;

            if (CBgtinfo.Checked)
            {
                learnwindowinfo();
            }
        }
        private void Labxy_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int top;
                int left;


                // Dragging centres the box on the cursor. For example, with Left 50, Width 40 and
                // e.X 30, the new left is 50 + 30 - 20 = 60.
                left = Panxy.Left + e.X - (Panxy.Width / 2);
                top = Panxy.Top + e.Y - (Panxy.Height / 2);

                // A move is applied only if the box stays strictly inside its container. The two
                // axes are checked separately, and the top is shared with Panyz so both views keep
                // the same vertical range.
                if (top > 0 && top + Panxy.Height < Panareaxy.Height)
                {
                    Panyz.Top = Panxy.Top = top;
                }

                if (left > 0 && left + Panxy.Width < Panareaxy.Width)
                {
                    Panxy.Left = left;
                }
            }
        }
        private void Labxy_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The box is saved only when the left button is released, not on every drag step.
                saveareacontrols();
            }
        }
        private void Panxy_MouseMove(object sender, MouseEventArgs e)
        {
            int side = 0;
            int top = 0;
            int left = 0;
            int width = 0;
            int height = 0;
            int step;


            // The padding width is the grab band along each border.
            step = Panxy.Padding.All;

            // Borders are coded as bits: 1 left, 2 right, 4 top and 8 bottom. Corners combine
            // them: 5 top-left, 6 top-right, 9 bottom-left and 10 bottom-right. Here the right and
            // bottom bands end one pixel earlier than in Panyz_MouseMove.
            if (e.X <= step) side = 1;
            else if (e.X >= Panxy.ClientRectangle.Width - (step + 1)) side = 2;

            if (e.Y <= step) side += 4;
            else if (e.Y >= Panxy.ClientRectangle.Height - (step + 1)) side += 8;

            // Hovering a border only changes the cursor; sizes are computed only with the left
            // button held. Inside the band-free interior (side 0) the values stay 0, and the left
            // > 0 and top > 0 tests below reject them.
            switch (side)
            {
                case 1:

                    Panxy.Cursor = Cursors.SizeWE;

                    if (e.Button == MouseButtons.Left)
                    {
                        // e.X is relative to the panel, so moving the left edge shifts it and
                        // shrinks the width by the same amount, keeping the right edge fixed. For
                        // example, Left 100, Width 60 and e.X 3 give 103 and 57; a negative e.X
                        // widens the box.
                        left = Panxy.Left + e.X;
                        width = Panxy.Width - e.X;
                    }
                    break;

                case 2:

                    Panxy.Cursor = Cursors.SizeWE;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panxy.Left;
                        // The right edge follows the cursor directly, because the width becomes
                        // the cursor's x inside the panel.
                        width = e.X;
                    }
                    break;

                case 4:

                    Panxy.Cursor = Cursors.SizeNS;

                    if (e.Button == MouseButtons.Left)
                    {
                        top = Panxy.Top + e.Y;
                        height = Panxy.Height - e.Y;
                    }
                    break;

                case 8:

                    Panxy.Cursor = Cursors.SizeNS;

                    if (e.Button == MouseButtons.Left)
                    {
                        top = Panxy.Top;
                        height = e.Y;
                    }
                    break;

                case 5:

                    Panxy.Cursor = Cursors.SizeNWSE;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panxy.Left + e.X;
                        width = Panxy.Width - e.X;
                        top = Panxy.Top + e.Y;
                        height = Panxy.Height - e.Y;
                    }
                    break;

                case 6:

                    Panxy.Cursor = Cursors.SizeNESW;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panxy.Left;
                        width = e.X;
                        top = Panxy.Top + e.Y;
                        height = Panxy.Height - e.Y;
                    }
                    break;

                case 9:

                    Panxy.Cursor = Cursors.SizeNESW;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panxy.Left + e.X;
                        width = Panxy.Width - e.X;
                        top = Panxy.Top;

                        height = e.Y;
                    }
                    break;

                case 10:

                    Panxy.Cursor = Cursors.SizeNWSE;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panxy.Left;
                        width = e.X;
                        top = Panxy.Top;

                        height = e.Y;
                    }
                    break;
            }

            if (e.Button == MouseButtons.Left)
            {
                // Each axis is applied only if it stays inside the container and exceeds
                // minboxsize, so a corner drag can change just one axis.
                if (left > 0 && width > Appdata.minboxsize && left + width < Panareaxy.Width)
                {
                    Panxy.Left = left;
                    Panxy.Width = width;
                }
                if (top > 0 && height > Appdata.minboxsize && top + height < Panareaxy.Height)
                {
                    Panxy.Top = top;
                    Panxy.Height = height;

                    // Vertical changes are copied to Panyz so both views describe the same height.
                    Panyz.Top = Panxy.Top;
                    Panyz.Height = Panxy.Height;
                }
            }

        }
        private void Panyz_MouseMove(object sender, MouseEventArgs e)
        {
            int side = 0;
            int top = 0;
            int left = 0;
            int width = 0;
            int height = 0;
            int step;


            // Mirrors Panxy_MouseMove for the side view. Its vertical changes are copied to Panxy,
            // and the container is Panareayz.
            step = Panyz.Padding.All;

            if (e.X <= step) side = 1;
            else if (e.X >= Panyz.ClientRectangle.Width - step) side = 2;

            if (e.Y <= step) side += 4;
            else if (e.Y >= Panyz.ClientRectangle.Height - step) side += 8;

            switch (side)
            {
                case 1:

                    Panyz.Cursor = Cursors.SizeWE;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panyz.Left + e.X;
                        width = Panyz.Width - e.X;
                    }
                    break;

                case 2:

                    Panyz.Cursor = Cursors.SizeWE;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panyz.Left;
                        width = e.X;
                    }
                    break;

                case 4:

                    Panyz.Cursor = Cursors.SizeNS;

                    if (e.Button == MouseButtons.Left)
                    {
                        top = Panyz.Top + e.Y;
                        height = Panyz.Height - e.Y;
                    }
                    break;

                case 8:

                    Panyz.Cursor = Cursors.SizeNS;

                    if (e.Button == MouseButtons.Left)
                    {
                        top = Panyz.Top;
                        height = e.Y;
                    }
                    break;

                case 5:

                    Panyz.Cursor = Cursors.SizeNWSE;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panyz.Left + e.X;
                        width = Panyz.Width - e.X;
                        top = Panyz.Top + e.Y;
                        height = Panyz.Height - e.Y;
                    }
                    break;

                case 6:

                    Panyz.Cursor = Cursors.SizeNESW;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panyz.Left;
                        width = e.X;
                        top = Panyz.Top + e.Y;
                        height = Panyz.Height - e.Y;
                    }
                    break;

                case 9:

                    Panyz.Cursor = Cursors.SizeNESW;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panyz.Left + e.X;
                        width = Panyz.Width - e.X;
                        top = Panyz.Top;

                        height = e.Y;
                    }
                    break;

                case 10:

                    Panyz.Cursor = Cursors.SizeNWSE;

                    if (e.Button == MouseButtons.Left)
                    {
                        left = Panyz.Left;
                        width = e.X;
                        top = Panyz.Top;

                        height = e.Y;
                    }
                    break;
            }

            if (e.Button == MouseButtons.Left)
            {
                if (left > 0 && width > Appdata.minboxsize && left + width < Panareayz.Width)
                {
                    Panyz.Left = left;
                    Panyz.Width = width;
                }
                if (top > 0 && height > Appdata.minboxsize && top + height < Panareayz.Height)
                {
                    Panyz.Top = top;
                    Panyz.Height = height;

                    Panxy.Top = Panyz.Top;
                    Panxy.Height = Panyz.Height;
                }
            }

        }
        private void Labyz_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int top;
                int left;


                // Same centring drag as Labxy_MouseMove, applied to Panyz; the shared top is
                // copied to Panxy.
                left = Panyz.Left + e.X - (Panyz.Width / 2);
                top = Panyz.Top + e.Y - (Panyz.Height / 2);

                if (top > 0 && top + Panyz.Height < Panareayz.Height)
                {
                    Panyz.Top = Panxy.Top = top;
                }

                if (left > 0 && left + Panyz.Width < Panareayz.Width)
                {
                    Panyz.Left = left;
                }
            }
        }
        private void Labyz_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                saveareacontrols();
            }
        }
        private void Panxy_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                saveareacontrols();
            }
        }
        private void Panyz_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                saveareacontrols();
            }
        }
        void labxysareamousewheel(object sender, MouseEventArgs e) 
        {

            if (e.Delta != 0)
            {
                int left, top, width, height;

                // Each full wheel notch grows or shrinks both dimensions by one pixel. Integer
                // division drops partial deltas, so a delta under one notch does nothing. For
                // example, a delta of -240 with a notch size of 120 gives -2.
                int linesToMove = e.Delta / SystemInformation.MouseWheelScrollDelta;

                // Left and top stay fixed, so the box grows toward the right and bottom. Only its
                // height is copied to Panyz.
                left = Panxy.Left;
                width = Panxy.Width + linesToMove;
                top = Panxy.Top;
                height = Panxy.Height + linesToMove;

                if (left > 0 && width > Appdata.minboxsize && left + width < Panareaxy.Width)
                {
                    Panxy.Width = width;
                }
                if (top > 0 && height > Appdata.minboxsize && top + height < Panareaxy.Height)
                {
                    Panxy.Height = height;

                    Panyz.Height = Panxy.Height;
                }
            }
        }
        void labyzsareamousewheel(object sender, MouseEventArgs e)
        {

            if (e.Delta != 0)
            {
                int left, top, width, height;

                // Same wheel resize for Panyz; its height is copied to Panxy.
                int linesToMove = e.Delta / SystemInformation.MouseWheelScrollDelta;

                left = Panyz.Left;
                width = Panyz.Width + linesToMove;
                top = Panyz.Top;
                height = Panyz.Height + linesToMove;

                if (left > 0 && width > Appdata.minboxsize && left + width < Panareayz.Width)
                {
                    Panyz.Width = width;
                }
                if (top > 0 && height > Appdata.minboxsize && top + height < Panareayz.Height)
                {
                    Panyz.Height = height;

                    Panxy.Height = Panyz.Height;
                }
            }
        }
        private void CBarearto_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing this selection saves the area controls at once.
            saveareacontrols();
        }
        private void Timerclik_Tick(object sender, EventArgs e)
        {
            int i;
            INPUT[] input = new INPUT[2];
         
            // cliktimercnt holds tick counts and cliktimerid holds the matching indexes into
            // Appdata.actkia; both lists are always added to and removed from at the same
            // position. After a RemoveAt, the loop's i++ steps past the entry that moved into slot
            // i, so that entry is handled on the next tick.
            if (cliktimercnt.Count > 0)
            {
                if (Appdata.keymode == Appdata.keymodegame)
                {
                    for (i = 0; i < cliktimercnt.Count; i++)
                    {
                        // Interval is always positive for a WinForms timer, so this fires when the
                        // count reaches 0. For example, a count of 2 becomes 1, then 0, and fires
                        // on the third tick.
                        if ((cliktimercnt[i] * Timerclik.Interval) <= 0)
                        {
                            input[0].type = 1; // keyboard
                            input[0].ki.time = 0;
                            input[0].ki.wScan = 0;
                            input[1].type = 1; // keyboard
                            input[1].ki.time = 0;
                            input[1].ki.wScan = 0;
                            // Game mode sends a scan-code press and release in one SendInput call,
                            // then drops the entry. wVk stays 0 because the array is new on every
                            // tick.
                            input[0].ki.dwFlags = KeyeventfScancode;
                            input[0].ki.wScan = (ushort)Appdata.actkia[cliktimerid[i]].code;
                            input[1].ki.dwFlags = KeyeventfScancode | KeyeventfKeyup;
                            input[1].ki.wScan = (ushort)Appdata.actkia[cliktimerid[i]].code;
                            windowsapi.SendInput(2, input, Marshal.SizeOf(input[0]));

                            cliktimercnt.RemoveAt(i);
                            cliktimerid.RemoveAt(i);

                            if (cliktimercnt.Count == 0)
                            {
                                Timerclik.Enabled = false;
                            }
                        }
                        else
                        {
                            cliktimercnt[i]--;
                        }
                    }
                }
                else if (Appdata.keymode == Appdata.keymodenormal)
                {
                    for (i = 0; i < cliktimercnt.Count; i++)
                    {
                        if ((cliktimercnt[i] * Timerclik.Interval) <= 0)
                        {
                            // When timel is set, the entry is only cleared and removed; no key
                            // event is sent.
                            if (Appdata.actkia[cliktimerid[i]].timel)
                            {
                                Appdata.actkia[cliktimerid[i]].timel = false;

                                cliktimercnt.RemoveAt(i);
                                cliktimerid.RemoveAt(i);

                                if (cliktimercnt.Count == 0)
                                {
                                    Timerclik.Enabled = false;
                                }
                            }
                            else
                            {
                                input[0].type = 1; // keyboard
                                input[0].ki.time = 0;
                                input[0].ki.wScan = 0;
                                // dwFlags 0 is a key-down; the branches below change it where a
                                // release is needed.
                                input[0].ki.dwFlags = 0;
                                input[0].ki.wVk = (ushort)Appdata.actkia[cliktimerid[i]].code;

                                // A Click releases the key and then its modifiers and removes the
                                // entry, even when its gesture has already ended. keystatus
                                // checkrepeat presses the modifiers first, then the key, and keeps
                                // the entry, so it repeats on every later tick. Other values only
                                // remove the entry.
                                if (Appdata.actkia[cliktimerid[i]].type == 0)
                                {
                                    // Only wVk is changed for the modifiers below, so they keep
                                    // the key-up flag and are released after the main key, in the
                                    // order Shift, Ctrl, Alt.
                                    input[0].ki.dwFlags = KeyeventfKeyup;
                                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));

                                    if (Appdata.actkia[cliktimerid[i]].shift)
                                    {
                                        input[0].ki.wVk = 0x10;
                                        windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                                    }
                                    if (Appdata.actkia[cliktimerid[i]].ctrl)
                                    {
                                        input[0].ki.wVk = 0x11;
                                        windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                                    }
                                    if (Appdata.actkia[cliktimerid[i]].alt)
                                    {
                                        input[0].ki.wVk = 0x12;
                                        windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                                    }

                                    cliktimerid.RemoveAt(i);
                                    cliktimercnt.RemoveAt(i);

                                    if (cliktimercnt.Count == 0)
                                    {
                                        Timerclik.Enabled = false;
                                    }
                                }
                                else if (Appdata.actkia[cliktimerid[i]].keystatus == (int)Appreg.kstatus.checkrepeat)
                                {
                                    // dwFlags is still 0 here, so the modifiers and then the key
                                    // are pressed again on every tick while the entry stays in the
                                    // lists.
                                    if (Appdata.actkia[cliktimerid[i]].shift)
                                    {
                                        input[0].ki.wVk = 0x10;
                                        windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                                    }
                                    if (Appdata.actkia[cliktimerid[i]].ctrl)
                                    {
                                        input[0].ki.wVk = 0x11;
                                        windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                                    }
                                    if (Appdata.actkia[cliktimerid[i]].alt)
                                    {
                                        input[0].ki.wVk = 0x12;
                                        windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                                    }

                                    input[0].ki.wVk = (ushort)Appdata.actkia[cliktimerid[i]].code;
                                    windowsapi.SendInput(1, input, Marshal.SizeOf(input[0]));
                                }
                                else
                                {
                                    cliktimercnt.RemoveAt(i);
                                    cliktimerid.RemoveAt(i);

                                    if (cliktimercnt.Count == 0)
                                    {
                                        Timerclik.Enabled = false;
                                    }
                                }

                            }
                        }
                        else
                        {
                            cliktimercnt[i]--;
                        }
                    }
                }

            }
            else
            {
                // With no pending entries, the timer switches itself off.
                Timerclik.Enabled = false;
            }
        }

        private void CBprofile_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter saves only while the button is in its naming state.
                if (Btnnewprf.Text == "Save profile")
                {
                    runsaveprofilecommand();
                }
            }
        }
        private void DGVregv_VisibleChanged(object sender, EventArgs e)
        {
            // The grid is reloaded from the stored values whenever its visibility changes.
            loaddgvregval();
        }
        private void Btnapply_Click(object sender, EventArgs e)
        {
            savedgvregval();
        }
        private void Btnredef_Click(object sender, EventArgs e)
        {
            resetdgvregval();
        }
        private void Labxy_Click(object sender, EventArgs e)
        {
            Labxy.Focus();
        }
        private void Labyz_Click(object sender, EventArgs e)
        {
            Labyz.Focus();
        }
        private void Btnbrowse_Click(object sender, EventArgs e)
        {
            OFDgeneral.Filter = "Executable Files|*.exe|All Files|*.*";
            if (OFDgeneral.ShowDialog() == DialogResult.OK)
            {
                // The chosen path is only placed in TBfileadd; nothing else is done with it here.
                TBfileadd.Text = OFDgeneral.FileName;
            }
        }
        void importprofile()
        {
            List<string> profiles = new List<string>();

            OFDgeneral.Filter = "Profile Files|*.dat|All Files|*.*";
            if (OFDgeneral.ShowDialog() == DialogResult.OK)
            {
                // The file is read into a fresh list. At least one profile opens the selection
                // form with dlgtype 1, the value used for import; export uses 2. Cancelling the
                // file dialog does nothing.
                profilemgr.loadprofilefromfile(OFDgeneral.FileName, profiles);
                if (profiles.Count > 0)
                {
                    Program.frmprfsel.profiles = profiles;
                    Program.frmprfsel.dlgtype = 1;
                    // Show is non-modal, so this method returns before the user picks anything.
                    Program.frmprfsel.Show();
                }
                else
                {
                    MessageBox.Show("No profile found.", "KTOI");
                }
            }
        }
        private void Btnimport_Click(object sender, EventArgs e)
        {
            importprofile();
        }
        void exportprofile()
        {
            // The selection form gets the whole current profile list and is opened non-modally in
            // its export mode.
            Program.frmprfsel.profiles = profilemgr.profiles;
            Program.frmprfsel.dlgtype = 2;
            Program.frmprfsel.Show();
        }

        private void Btnexport_Click(object sender, EventArgs e)
        {
            exportprofile(); 
        }
        private void Btnrecsave_Click(object sender, EventArgs e)
        {
            saverecordedaction();
        }
        private void Btnrecdelete_Click(object sender, EventArgs e)
        {
            deleterecdata();
        }
        private void CBrecname_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection of -1 is ignored, so clearing the list does not try to show an action.
            if (CBrecname.SelectedIndex != -1)
                showrecordedact();
        }
        private void TBrecstart_ValueChanged(object sender, EventArgs e)
        {
            // Moving either slider recalculates the recorded points range through its own setter.
            setrecordepointsstart();
        }
        private void TBrecend_ValueChanged(object sender, EventArgs e)
        {
            setrecordepointsend();
        }
        /// <summary>
        /// The one-second countdown of getplayersize and getfixposvalues; their sampling starts
        /// when onesectimercnt reaches 0.
        /// </summary>
        private void Timergen_Tick(object sender, EventArgs e)
        {
            if (onesectimercnt > 0)
            {
                // Once the count reaches 0 the label is not updated again and keeps showing the
                // last number.
                onesectimercnt--;
                if (onesectimercnt > 0)
                    labels.Text = onesecmsg + Convert.ToString(onesectimercnt);
            }
        }
        private void Timerrec_Tick(object sender, EventArgs e)
        {
            // Every tick of this timer ends the running simulation.
            stopsimulation();
        }
        private void Timerfps_Tick(object sender, EventArgs e)
        {
            // Shows the frames counted since the previous tick and starts a new count.
            Labfps.Text = Convert.ToString(framepersec);
            framepersec = 0;
        }
        private void CBmousemode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the mouse mode recalculates the mouse settings through setmouseprpt, the
            // same call the sensitivity slider makes.
            setmouseprpt();
        }
        private void CBtest_CheckedChanged(object sender, EventArgs e)
        {
        }

    }
}
