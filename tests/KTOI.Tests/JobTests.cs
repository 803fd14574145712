using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace KTOI.Tests
{
    /// <summary>One test for each job of the program, driven through its main window.</summary>
    [Collection("app")]
    public class JobTests
    {
        private const string Area6 = "Area 6 (Right hand)";
        private static readonly string HandAway = App.Person();
        // Area 6 of a new profile is a 0.1 m box on the shoulder centre.
        private static readonly string HandIn = App.Person("HandRight=0,0.4,2.1");
        private readonly App app;

        /// <summary>
        /// Each test gets its own freshly named profile, so no binding carries over. It also gets
        /// an empty log, so LogLines shows only this test's output. File.Delete does not throw when
        /// the file is absent.
        /// </summary>
        public JobTests(App app)
        {
            this.app = app;
            app.Tab("TBgeneral");
            NewProfile("Job " + Guid.NewGuid().ToString("N").Substring(0, 6));
            File.Delete(app.Log);
        }

        /// <summary>
        /// Btnnewprf works in two clicks: while it reads "New profile" a click starts a new one,
        /// and the next click takes the typed name. The first click is skipped when the button is
        /// already waiting for a name.
        /// </summary>
        private void NewProfile(string name)
        {
            if (app.Ui(() => app.C<Button>("Btnnewprf").Text) == "New profile")
                app.Click("Btnnewprf");
            app.Ui(() => app.C<ComboBox>("CBprofile").Text = name);
            app.Click("Btnnewprf");
        }

        /// <summary>
        /// Order matters. Normal mode comes first because a new profile starts in Game mode, and
        /// the action comes before the key so the key is stored for that action.
        /// </summary>
        private void Bind(string action, string typedkey, string type = "Click")
        {
            app.Ui(() =>
            {
                app.C<ComboBox>("CBmode").SelectedItem = "Normal mode";
                app.C<ComboBox>("CBactions").SelectedItem = action;
                app.C<TextBox>("TBcodea").Text = typedkey;
                app.C<ComboBox>("CBtype").SelectedItem = type;
            });
        }

        private string[] Profiles()
        {
            return app.Ui(() => app.C<ComboBox>("CBprofile").Items.Cast<string>().ToArray());
        }

        /// <summary>
        /// The hand starts away for 15 frames so each position is a fresh entry, then holds for 8
        /// frames, about 0.26 s at one frame per 33 ms.
        /// </summary>
        private static string[] Moves(params string[] hands)
        {
            return App.Repeat(HandAway, 15).Concat(hands.SelectMany(h => App.Repeat(App.Person("HandRight=" + h), 8))).ToArray();
        }

        [Fact]
        public void Start_opens_the_tabs_with_lists_settings_and_profiles()
        {
            Assert.Equal(new[] { "Genral", "Mouse", "Areas", "Actions", "Record", "Advance" },
                app.Ui(() => app.C<TabControl>("TBCmain").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray()));
            Assert.Equal(Appdata.areanames.Length, app.Ui(() => app.C<ComboBox>("CBareaname").Items.Count));
            // Holds while the registry has no value of its own for this setting, since
            // loadsettings then takes the default.
            Assert.Equal(Appdata.regdefval[1], Appdata.regval[1]);
            Assert.Contains(app.SeedName, Profiles());
        }

        [Fact]
        public void Profiles_are_saved_restored_on_selection_and_deleted()
        {
            // New profile starts from Game mode and the right hand, with the key list filled.
            Assert.Equal("Game mode", app.Ui(() => app.C<ComboBox>("CBmode").Text));
            Assert.Equal("Right hand", app.Ui(() => app.C<ComboBox>("CBmousehandsel").Text));
            Assert.Equal(Appdata.gknames.Length, app.Ui(() => app.C<ComboBox>("CBkeya").Items.Count));
            string name = app.Ui(() => app.C<ComboBox>("CBprofile").Text);
            // Leaving a profile keeps its mode. This one leaves in Normal mode, the seed is set to
            // Game mode, and returning must show Normal again.
            app.Ui(() => app.C<ComboBox>("CBmode").SelectedItem = "Normal mode");
            app.Ui(() => app.C<ComboBox>("CBprofile").SelectedItem = app.SeedName);
            app.Ui(() => app.C<ComboBox>("CBmode").SelectedItem = "Game mode");
            app.Ui(() => app.C<ComboBox>("CBprofile").SelectedItem = name);
            Assert.Equal("Normal mode", app.Ui(() => app.C<ComboBox>("CBmode").Text));
            Assert.Contains(File.ReadAllLines(Path.Combine(app.DataDir, profilemgr.profilefname)), l => l.StartsWith("[" + name + App.Sep + "Normal mode"));

            app.Click("Btndeleteprf");
            Assert.DoesNotContain(name, Profiles());
            Assert.DoesNotContain(File.ReadAllLines(Path.Combine(app.DataDir, profilemgr.profilefname)), l => l.StartsWith("[" + name + App.Sep));

            app.Click("Btnnewprf");
            app.Ui(() => app.C<ComboBox>("CBprofile").Text = "");
            // Posted rather than run through Ui, because the message box it opens blocks until
            // app.Answer handles it.
            app.Post(() => app.C<Button>("Btnnewprf").PerformClick());
            Assert.Equal("Please type a name for the profile", app.Answer());
        }

        [Fact]
        public void Import_adds_the_ticked_profiles_of_a_file()
        {
            string file = Path.Combine(app.Dir, "import.dat");
            string imp2 = gclass.replacestring(profilemgr.profiles[0], "Imp2", 0);
            File.WriteAllLines(file, new[] { profilemgr.profilefieheader, gclass.replacestring(profilemgr.profiles[0], "Imp1", 0), imp2 });
            app.Post(() => app.C<Button>("Btnimport").PerformClick());
            app.ChooseFile(app.Form.OFDgeneral, file);
            App.WaitFor(() => app.Ui(() => Program.frmprfsel.Visible));
            app.Ui(() =>
            {
                // Items follow the file order, so index 1 is Imp2. Imp1 stays unticked and must
                // not be imported.
                App.Field<CheckedListBox>(Program.frmprfsel, "CLBprofiles").SetItemChecked(1, true);
                App.Field<Button>(Program.frmprfsel, "Btnok").PerformClick();
            });
            Assert.Contains("Imp2", Profiles());
            Assert.DoesNotContain("Imp1", Profiles());
            Assert.Contains(imp2, File.ReadAllLines(Path.Combine(app.DataDir, profilemgr.profilefname)));

            // A file with only the header holds no profile.
            File.WriteAllLines(file, new[] { profilemgr.profilefieheader });
            app.Post(() => app.C<Button>("Btnimport").PerformClick());
            app.ChooseFile(app.Form.OFDgeneral, file);
            Assert.Equal("No profile found.", app.Answer());
        }

        [Fact]
        public void Export_writes_the_ticked_profiles_with_the_header()
        {
            string file = Path.Combine(app.Dir, "export-" + Guid.NewGuid().ToString("N") + ".dat");
            // A copy, so the last assert shows that exporting leaves the stored list unchanged.
            var before = profilemgr.profiles.ToList();
            app.Click("Btnexport");
            app.Ui(() =>
            {
                var list = App.Field<CheckedListBox>(Program.frmprfsel, "CLBprofiles");
                list.SetItemChecked(0, true);
                // First and last are ticked, and the file must hold them in list order after the
                // header.
                list.SetItemChecked(list.Items.Count - 1, true);
            });
            app.Post(() => App.Field<Button>(Program.frmprfsel, "Btnok").PerformClick());
            app.ChooseFile(App.Field<SaveFileDialog>(Program.frmprfsel, "SFDprofile"), file);
            // The file is written after the dialog closes, so the test waits for it.
            App.WaitFor(() => File.Exists(file));
            Assert.Equal(new[] { profilemgr.profilefieheader, before.First(), before.Last() }, File.ReadAllLines(file));
            Assert.Equal(before, profilemgr.profiles);
        }

        [Fact]
        public void Target_window_is_learned_and_checked_before_sending()
        {
            var target = Process.Start("xmessage", "-title KTOItarget target");
            var other = Process.Start("xfontsel");
            try
            {
                Activate("--class XFontSel");
                Activate("--name ^KTOI$");
                App.WaitFor(() => app.Ui(() => app.Form.ContainsFocus));
                app.Ui(() => app.C<CheckBox>("CBgtinfo").Checked = true);
                Activate("--class Xmessage");
                // The learned title is the one passed to xmessage with -title.
                App.WaitFor(() => app.Ui(() => app.C<Label>("labwinname").Text) == "KTOItarget");
                Assert.Equal("/usr/bin/xmessage", app.Ui(() => app.C<Label>("Labexeadd").Text));

                Bind(Area6, "a");
                app.Ui(() => app.C<CheckBox>("CBchkactw").Checked = true);
                // With another window in front the bound key must not be sent, and with the
                // learned one in front it must be.
                Activate("--class XFontSel");
                app.Run(Moves("0,0.4,2.1"));
                Assert.DoesNotContain(app.LogLines(), l => l.StartsWith("key"));
                Activate("--class Xmessage");
                app.Run(Moves("0,0.4,2.1"));
                // 0x41 is the virtual key of A, and flags 0 is a key-down.
                Assert.Contains("key vk=0x41 scan=0 flags=0x0", app.LogLines());
            }
            finally
            {
                target.Kill();
                other.Kill();
            }
        }

        /// <summary>
        /// --sync waits until the window exists and is active and focused, so the next step sees it
        /// in front. %1 is the first window the search found.
        /// </summary>
        private static void Activate(string search)
        {
            Process.Start("xdotool", "search --sync " + search + " windowactivate --sync %1 windowfocus --sync %1").WaitForExit();
        }

        [Fact]
        public void Mouse_hand_in_mouse_first_moves_the_pointer()
        {
            app.Ui(() =>
            {
                app.C<ComboBox>("CBmousehandsel").SelectedItem = "Right hand";
                app.C<ComboBox>("CBmousemode").SelectedItem = "Mode 1";
            });
            // 40 frames at each of two poses, left and low then right and high, both 2 m away.
            app.Run(App.Repeat(HandAway, 15).Concat(App.Repeat(App.Person("HandRight=-0.1,0.3,2"), 40)).Concat(App.Repeat(App.Person("HandRight=0.1,0.5,2"), 40)));
            // Absolute moves: 0 to 65535 across the screen, the box centre in the middle.
            var moves = app.LogLines().Where(l => l.StartsWith("mouse") && l.EndsWith("flags=0x8001"))
                .Select(l => l.Split(' ').Skip(1).Take(2).Select(v => int.Parse(v.Split('=')[1])).ToArray()).ToArray();
            int[] right = moves.Last();
            // Screen y grows downward, so the left, low pose gives x under half and y over half,
            // and the last pose gives the opposite.
            Assert.Contains(moves, m => m[0] < 32767 && m[1] > 32767);
            Assert.True(right[0] > 32767 && right[1] < 32767);
            // Absolute units to pixels: 49152 on a 1920-pixel screen gives 1440. One pixel of
            // slack covers rounding.
            Assert.Equal(right[0] * Screen.PrimaryScreen.Bounds.Width / 65536, app.Ui(() => Cursor.Position.X), 1.0);
        }

        [Fact]
        public void Area_box_is_moved_anchored_and_get_my_size_is_kept()
        {
            app.Tab("TBarea");
            app.Ui(() =>
            {
                app.C<ComboBox>("CBareaname").SelectedItem = Area6;
                app.C<ComboBox>("CBarearto").SelectedIndex = 1;
            });
            Label labxy = app.C<Label>("Labxy");
            Panel panxy = app.C<Panel>("Panxy");
            // The handlers are called directly with panel coordinates, here 20 px right of the
            // centre, as a drag would send them.
            app.Call("Labxy_MouseMove", labxy, new MouseEventArgs(MouseButtons.Left, 1, panxy.Width / 2 + 20, panxy.Height / 2, 0));
            app.Call("Labxy_MouseUp", labxy, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.Equal(Microsoft.Kinect.JointType.HipCenter, Appdata.areas[5].jtype);
            Assert.Equal(0.2f, Appdata.areas[5].p.X, 2);

            app.Ui(() => app.C<CheckBox>("CBgetplsize").Checked = true);
            // 230 frames, about 7.6 s at one per 33 ms, with CBgetplsize ticked, measure the
            // player.
            app.Run(App.Repeat(HandAway, 230));
            app.Ui(() => app.C<CheckBox>("CBgetplsize").Checked = false);
            // Head 0.6 m and feet -0.9 m: 1.5 m is 168 in the figure's units.
            Assert.Equal("168", Appdata.regval[12]);
            // After a restart the figure height must come from the saved setting.
            app.Restart();
            Assert.Equal(168, app.Ui(() => app.C<PictureBox>("PBareaxy").Height));
        }
    
        [Fact]
        public void Move_slower_over_known_controls_snaps_to_buttons()
        {
            app.Ui(() =>
            {
                app.C<ComboBox>("CBmousehandsel").SelectedItem = "None";
                app.C<ComboBox>("CBmousemode").SelectedItem = "Mode 3";
                app.C<CheckBox>("CBctrltr").Checked = true;
            });
            // One frame, sent again on every tick, keeps the sensor running while no hand drives
            // the mouse.
            File.WriteAllLines(app.Frames, new[] { HandAway });
            app.Click("Btnstartstop");
            // Start minimizes the window when it is in front; bring it back as a user would.
            Activate("--name ^KTOI$");
            Func<System.Drawing.Rectangle> place = () => app.Ui(() => app.C<Button>("Btnstartstop").RectangleToScreen(app.C<Button>("Btnstartstop").ClientRectangle));
            System.Drawing.Rectangle button = place();
            // The window manager may still move the restored window: wait until it stays put.
            App.WaitFor(() =>
            {
                var before = button;
                Thread.Sleep(300);
                return (button = place()) == before && app.Ui(() => app.Form.WindowState == FormWindowState.Normal && app.Form.Bounds.Contains(button));
            });
            var centre = new System.Drawing.Point(button.X + button.Width / 2, button.Y + button.Height / 2);
            var label = app.Ui(() => app.C<Label>("labels").RectangleToScreen(app.C<Label>("labels").ClientRectangle));
            try
            {
                // A label is not snapped to, so the tracked point stays off controls over it.
                app.Ui(() => Cursor.Position = new System.Drawing.Point(label.X + 3, label.Y + 3));
                Thread.Sleep(300);
                Assert.False(Program.frmctrltr.mouseisinctrl);
                app.Ui(() => Cursor.Position = new System.Drawing.Point(button.X + 3, button.Y + 3));
                App.WaitFor(() => Program.frmctrltr.mouseisinctrl);
                // Over a button the tracked point jumps to its centre, not to where the cursor is.
                Assert.Equal(centre, new System.Drawing.Point(Program.frmctrltr.curpx, Program.frmctrltr.curpy));
                app.Ui(() => Cursor.Position = new System.Drawing.Point(label.X + 3, label.Y + 3));
                App.WaitFor(() => !Program.frmctrltr.mouseisinctrl);
            }
            finally
            {
                app.Click("Btnstartstop");
            }
            // Straight from one button onto another between two ticks: the second is snapped to too.
            MethodInfo track = typeof(Ctlrtrack).GetMethod("trackcontrols", BindingFlags.NonPublic | BindingFlags.Instance);
            // Btnnewprf comes last, so the final check is against its centre.
            foreach (string name in new[] { "Btnstartstop", "Btnnewprf" })
            {
                button = app.Ui(() => app.C<Button>(name).RectangleToScreen(app.C<Button>(name).ClientRectangle));
                app.Ui(() => Cursor.Position = new System.Drawing.Point(button.X + 3, button.Y + 3));
                // Called directly on the UI thread once per button, so no tick comes between the
                // two moves.
                app.Ui(() => track.Invoke(Program.frmctrltr, null));
            }
            Assert.Equal(new System.Drawing.Point(button.X + button.Width / 2, button.Y + button.Height / 2), new System.Drawing.Point(Program.frmctrltr.curpx, Program.frmctrltr.curpy));
        }

        [Fact]
        public void Actions_bind_keys_commands_and_game_codes()
        {
            app.Tab("TBactions");
            app.Ui(() =>
            {
                app.C<ComboBox>("CBmode").SelectedItem = "Normal mode";
                // A new profile shows Area 1, and its key is kept on leaving it.
                app.C<ComboBox>("CBkeya").SelectedItem = "F2";
                app.C<ComboBox>("CBactions").SelectedItem = Area6;
                app.C<ComboBox>("CBkeya").SelectedItem = "F1";
                app.C<CheckBox>("CBshifta").Checked = true;
                app.C<ComboBox>("CBtype").SelectedItem = "Press";
                app.C<ComboBox>("CBactions").SelectedItem = "Area 7 (Right hand)";
                app.C<ComboBox>("CBkeya").SelectedItem = "Execute an application";
            });
            app.Post(() => app.C<Button>("Btnbrowse").PerformClick());
            app.ChooseFile(app.Form.OFDgeneral, "/bin/true");
            App.WaitFor(() => app.Ui(() => app.C<TextBox>("TBfileadd").Text) == "/bin/true");
            app.Ui(() => app.C<ComboBox>("CBactions").SelectedItem = Area6);
            // 0x70 is the virtual key of F1, and Press is stored as type 1.
            Assert.Equal(new object[] { 0x70, true, 1, "F1", true, "Press" }, app.Ui(() => new object[] { Appdata.actkia[5].code, Appdata.actkia[5].shift,
                Appdata.actkia[5].type, app.C<ComboBox>("CBkeya").Text, app.C<CheckBox>("CBshifta").Checked, app.C<ComboBox>("CBtype").Text }));
            // Area n is actkia[n - 1]. F2 (0x71) stayed on Area 1, and Area 7 holds -103,
            // executeapplication in Appreg.specialacts, with the chosen file as param.
            Assert.Equal(new object[] { 0x71, -103, "/bin/true" }, new object[] { Appdata.actkia[0].code, Appdata.actkia[6].code, Appdata.actkia[6].param });

            app.Ui(() =>
            {
                app.C<ComboBox>("CBmode").SelectedItem = "Game mode";
                app.C<ComboBox>("CBkeya").SelectedItem = "A";
                app.C<ComboBox>("CBactions").SelectedItem = "Area 7 (Right hand)";
            });
            // In Game mode the stored code for A is its game code, not the key code 0x41.
            Assert.Equal(1054, Appdata.actkia[5].code);
        }

        [Fact]
        public void Run_waits_for_the_start_command_and_needs_a_sensor()
        {
            app.Ui(() =>
            {
                app.C<ComboBox>("CBmode").SelectedItem = "Normal mode";
                app.C<ComboBox>("CBactions").SelectedItem = Area6;
                app.C<ComboBox>("CBkeya").SelectedItem = "Start sending commands";
                app.C<ComboBox>("CBactions").SelectedItem = "Area 1 (Left hand)";
                app.C<TextBox>("TBcodea").Text = "b";
            });
            // The hand is away first, then the right hand is in Area 6 for the start command, then
            // the left hand is in Area 1. The last frame repeats until stop.
            File.WriteAllLines(app.Frames, App.Repeat(HandAway, 20).Concat(App.Repeat(HandIn, 5))
                .Concat(App.Repeat(App.Person("HandLeft=0,0.4,2.1"), 10)));
            app.Click("Btnstartstop");
            Assert.Equal("Waiting for start command.", app.Status);
            App.WaitFor(() => app.LogLines().Contains("key vk=0x42 scan=0 flags=0x0"));
            app.Click("Btnstartstop");
            // The start command beeps before any key is sent, so the beep is the first logged
            // line.
            Assert.Equal("beep 0", app.LogLines().First());

            // Without the variable the sensor list is empty, so a fresh window finds no sensor.
            Environment.SetEnvironmentVariable("KINECT_STUB_FRAMES", null);
            var fresh = app.Ui(() => (Main)Activator.CreateInstance(typeof(Main)));
            try
            {
                app.Ui(() => fresh.Show());
                app.Ui(() => App.Field<Button>(fresh, "Btnstartstop").PerformClick());
                Assert.Equal("Kinect Sensor not found.", app.Ui(() => App.Field<Label>(fresh, "labels").Text));
            }
            finally
            {
                // Restored in finally so later tests still have frames.
                Environment.SetEnvironmentVariable("KINECT_STUB_FRAMES", app.Frames);
                app.Ui(() => fresh.Dispose());
            }
        }

        [Fact]
        public void Test_mode_lists_the_actions_and_counts_frames()
        {
            Bind(Area6, "a");
            // Test mode lists recognised actions but sends no key.
            app.Ui(() => app.C<CheckBox>("CBtest").Checked = true);
            app.Run(Moves("0,0.4,2.1").Concat(App.Repeat(HandIn, 30)));
            app.Ui(() => app.C<CheckBox>("CBtest").Checked = false);
            Assert.Contains("A Cliked", app.Ui(() => app.C<ListBox>("LBtest").Items.Cast<string>().ToArray()));
            // One frame every 33 ms is about 30 a second, and the range allows for timer jitter.
            Assert.InRange(int.Parse(app.Ui(() => app.C<Label>("Labfps").Text)), 20, 40);
            Assert.DoesNotContain(app.LogLines(), l => l.StartsWith("key"));
        }
    
        [Fact]
        public void Record_saves_shows_recognises_and_deletes_a_gesture()
        {
            // Hand right from 0.1 m to 0.48 m in 2 cm steps, one step a frame.
            var swipe = Enumerable.Range(0, 20).Select(i => App.Person("HandRight=" + (0.1 + 0.02 * i).ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0.2,2")).ToArray();
            app.Tab("TBrecord");
            app.Ui(() =>
            {
                app.C<ComboBox>("CBrecjtype").SelectedItem = "HandRight";
                app.C<CheckBox>("CBusez").Checked = false;
            });
            // 200 still frames, over 6 s, let the fixed position be taken before the swipe starts.
            // The last swipe frame then repeats.
            File.WriteAllLines(app.Frames, App.Repeat(swipe[0], 200).Concat(swipe));
            app.Click("Btnstartstop");
            App.WaitFor(() => app.Status.StartsWith("Fixed position will be taken in "));
            App.WaitFor(() => app.Status == "Recording...");
            // Timerrec ends the recording after 10 s.
            App.WaitFor(() => app.Ui(() => app.C<Button>("Btnstartstop").Text) == "Start", 15000);
            Assert.NotNull(app.Ui(() => app.C<PictureBox>("PBrecordxy").Image));
            // The still frames before and after add no points, so the count equals the 20 swipe
            // frames.
            Assert.Equal(20, App.Field<System.Collections.Generic.List<Microsoft.Kinect.SkeletonPoint>>(app.Form, "recpoints").Count);

            app.Post(() => app.C<Button>("Btnrecsave").PerformClick());
            Assert.Equal("Please type a name", app.Answer());
            app.Ui(() => app.C<ComboBox>("CBrecname").Text = "Wave Left Hand");
            app.Post(() => app.C<Button>("Btnrecsave").PerformClick());
            Assert.Equal("You cannot select this name. It's a predefined name.", app.Answer());
            app.Ui(() => app.C<ComboBox>("CBrecname").Text = "Swipe");
            app.Click("Btnrecsave");
            Assert.Contains("Swipe", app.Ui(() => app.C<ComboBox>("CBareaname").Items.Cast<string>().ToArray()));
            // The gesture is the file's second line. The first line is the only one left once the
            // gesture is deleted.
            Assert.StartsWith("[Swipe" + App.Sep + "20" + App.Sep, File.ReadAllLines(Path.Combine(app.DataDir, Recactfile.recdatafname))[1]);

            app.Tab("TBactions");
            Bind("Swipe", "s");
            app.Run(App.Repeat(swipe[0], 20).Concat(swipe).Concat(App.Repeat(swipe.Last(), 10)));
            // A Click ends with its key-up, though the gesture lasts one frame.
            App.WaitFor(() => app.LogLines().Contains("key vk=0x53 scan=0 flags=0x2"));
            // The key-down (flags 0) comes before the key-up (0x2).
            Assert.Equal("key vk=0x53 scan=0 flags=0x0", app.LogLines().First(l => l.Contains("0x53")));

            app.Tab("TBrecord");
            // Typed text selects no gesture: Delete asks nothing and deletes nothing.
            Activate("--name ^KTOI$");
            App.WaitFor(() => app.Ui(() => app.Form.ContainsFocus && app.C<ComboBox>("CBrecname").Focus()));
            // Editing the text drops the selection, which is what leaves SelectedIndex at -1.
            Process.Start("xdotool", "key End BackSpace").WaitForExit();
            App.WaitFor(() => app.Ui(() => app.C<ComboBox>("CBrecname").SelectedIndex) == -1);
            app.Post(() => app.C<Button>("Btnrecdelete").PerformClick());
            Assert.False(app.Ui(() => Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm")));
            app.Ui(() => app.C<ComboBox>("CBrecname").SelectedItem = "Swipe");
            app.Post(() => app.C<Button>("Btnrecdelete").PerformClick());
            Assert.Equal("Are you sure?", app.Answer());
            App.WaitFor(() => !app.Ui(() => app.C<ComboBox>("CBactions").Items.Contains("Swipe")));
            Assert.Single(File.ReadAllLines(Path.Combine(app.DataDir, Recactfile.recdatafname)));
        }

        [Fact]
        public void Advanced_settings_are_clamped_applied_and_reset()
        {
            app.Tab("TBadvanced");
            var grid = app.C<DataGridView>("DGVregv");
            DataGridViewRow row = app.Ui(() => grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "Number of sweeps to perform wave hand"));
            Assert.StartsWith("Enter a number between 2 and 6", app.Ui(() => row.Cells[0].ToolTipText));
            // 10 is above the allowed 6, and Apply clamps it.
            app.Ui(() => row.Cells[1].Value = "10");
            app.Click("Btnapply");
            Assert.Equal("6", app.Ui(() => row.Cells[1].Value));
            Assert.Equal(6, Appdata.nottowavehand);
            // Stored as text, since savesettings writes every value that way.
            Assert.Equal("6", Microsoft.Win32.Registry.GetValue(Appdata.appregpath, "NoTToWaveHand", null));
            app.Click("Btnredef");
            // Redef resets to the defaults and applies them at once.
            Assert.Equal("4", Appdata.regval[6]);
            Assert.Equal(4, Appdata.nottowavehand);
        }

        [Fact]
        public void Close_saves_the_current_profile()
        {
            string name = app.Ui(() => app.C<ComboBox>("CBprofile").Text);
            app.Ui(() => app.C<ComboBox>("CBmode").SelectedItem = "Normal mode");
            // Only closing happens here, with no profile switch, so the mode can only have come
            // from the save on close.
            app.Restart();
            app.Ui(() => app.C<ComboBox>("CBprofile").SelectedItem = name);
            Assert.Equal("Normal mode", app.Ui(() => app.C<ComboBox>("CBmode").Text));
        }
    }
}
