using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Kinect;
using Xunit;

namespace KTOI.Tests
{
    /// <summary>The rules the jobs rest on, called as the program calls them.</summary>
    [Collection("app")]
    public class RuleTests
    {
        private const string S = App.Sep;
        private readonly App app;

        public RuleTests(App app)
        {
            this.app = app;
            // Every test starts from an empty log, so LogLines holds only the input sent by that
            // test.
            File.Delete(app.Log);
        }

        /// <summary>The standing person of App.Person as a skeleton, with the given joints moved.</summary>
        private static Skeleton Skel(params string[] moved)
        {
            var skel = new Skeleton { TrackingId = 7, TrackingState = SkeletonTrackingState.Tracked };
            // The first word of the person string is skipped. Each other word is Joint=x,y,z.
            foreach (string item in App.Person(moved).Split(' ').Skip(1))
            {
                float[] v = item.Split('=')[1].Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                skel.Joints[(JointType)Enum.Parse(typeof(JointType), item.Split('=')[0])] = new Joint { Position = new SkeletonPoint { X = v[0], Y = v[1], Z = v[2] } };
            }
            return skel;
        }

        private static Skeleton Hand(float x, float y = 0.4f, float z = 2.1f)
        {
            // Invariant culture keeps the decimal point that Skel parses back, whatever the
            // machine's culture.
            return Skel("HandRight=" + string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x, y, z));
        }

        /// <summary>An area of the given size on the shoulder centre, the only active one.</summary>
        private static int Box(string name, float size)
        {
            int id = Array.IndexOf(Appdata.areanames, name);
            for (int i = 0; i < Appdata.areas.Length; i++)
                Appdata.areas[i].active = false;
            Appdata.areas[id] = new Area { active = true, sx = size, sy = size, sz = size, jtype = JointType.ShoulderCenter };
            return id;
        }

        [Fact]
        public void Field_strings_read_replace_insert_and_remove_by_position()
        {
            string d = "[a" + S + "b" + S + "c]";
            // A position past the last field reads as an empty string, and replace and insert
            // there give an empty string too.
            Assert.Equal(new[] { "a", "b", "c", "" }, Enumerable.Range(0, 4).Select(i => gclass.sepratestring(d, i)));
            Assert.Equal("[X" + S + "b" + S + "c]", gclass.replacestring(d, "X", 0));
            Assert.Equal("[a" + S + "X" + S + "c]", gclass.replacestring(d, "X", 1));
            Assert.Equal("[a" + S + "b" + S + "X]", gclass.replacestring(d, "X", 2));
            Assert.Equal("", gclass.replacestring(d, "X", 3));
            string inserted = gclass.insertstring(d, "X" + S + "Y" + S, 1);
            Assert.Equal("[a" + S + "X" + S + "Y" + S + "b" + S + "c]", inserted);
            Assert.Equal("", gclass.insertstring(d, "X", 4));
            Assert.Equal(d, gclass.removestring(inserted, 1, 2));
            Assert.Equal("[b" + S + "c]", gclass.removestring(d, 0, 1));
            Assert.Equal("[a" + S + "c]", gclass.removestring(d, 1, 1));
            Assert.Equal("", gclass.removestring(d, 2, 1));
            // A field that does not parse gives the default passed last, as 9 here for the "a" in
            // field 0.
            Assert.Equal(new object[] { 2.5f, 7, true, 9 }, new object[] { gclass.getvaluefloat("[x" + S + "2.5]", 1, 0), gclass.getvalueint("[7" + S + "x]", 0, 0),
                gclass.getvaluebool("[x" + S + "True]", 1, false), gclass.getvalueint(d, 0, 9) });
        }

        [Fact]
        public void Profile_and_recording_files_round_trip_check_the_header_and_delete()
        {
            string keep = Appdata.appdatapath;
            var profiles = profilemgr.profiles.ToList();
            var info = Recactfile.recdatainfo.ToList();
            var data = Recactfile.recdata.ToList();
            // The files go to a test folder, and the path and lists are put back in finally so
            // other tests see their old state.
            Appdata.appdatapath = Path.Combine(app.Dir, "files");
            Directory.CreateDirectory(Appdata.appdatapath);
            try
            {
                profilemgr.profiles.Clear();
                profilemgr.savenewprofile("[one]");
                profilemgr.savenewprofile("[two]");
                profilemgr.deleteprofile(0);
                // The list is emptied before loading, so the one profile left must come from the
                // file as deleteprofile rewrote it.
                profilemgr.profiles.Clear();
                Assert.Equal(1, profilemgr.loadprofile());
                Assert.Equal("[two]", profilemgr.profiles[0]);

                string other = Path.Combine(Appdata.appdatapath, "other.dat");
                var read = new List<string>();
                File.WriteAllLines(other, new[] { "NOTAPROFILEV1.1", "[three]" });
                // The header must match in full. Another name, a shorter one, plain text and an
                // older version are all refused with 0.
                Assert.Equal(0, profilemgr.loadprofilefromfile(other, read));
                File.WriteAllLines(other, new[] { "KTOI", "[short]" });
                Assert.Equal(0, profilemgr.loadprofilefromfile(other, read));
                File.WriteAllLines(other, new[] { "Some other text file", "[text]" });
                Assert.Equal(0, profilemgr.loadprofilefromfile(other, read));
                File.WriteAllLines(other, new[] { "KTOIPROFILEV1.0", "[old]" });
                Assert.Equal(0, profilemgr.loadprofilefromfile(other, read));
                profilemgr.exportprofilestofile(other, new List<string> { "[four]" });
                // A file written by exportprofilestofile is read back with its one profile.
                Assert.Equal(1, profilemgr.loadprofilefromfile(other, read));

                Recactfile.recdatainfo.Clear();
                Recactfile.recdata.Clear();
                Recactfile.savenewrecdata("[r1]", "[1]");
                Recactfile.savenewrecdata("[r2]", "[2]");
                Recactfile.deleterecdata(0);
                Recactfile.recdatainfo.Clear();
                Recactfile.recdata.Clear();
                Assert.Equal(1, Recactfile.loadrecdata());
                Assert.Equal(new[] { "[r2]", "[2]" }, new[] { Recactfile.recdatainfo[0], Recactfile.recdata[0] });
            }
            finally
            {
                Appdata.appdatapath = keep;
                profilemgr.profiles.Clear();
                profilemgr.profiles.AddRange(profiles);
                Recactfile.recdatainfo.Clear();
                Recactfile.recdatainfo.AddRange(info);
                Recactfile.recdata.Clear();
                Recactfile.recdata.AddRange(data);
            }
        }

        [Fact]
        public void A_joint_is_in_an_area_strictly_inside_its_box()
        {
            int id = Box("Area 6 (Right hand)", 0.4f);
            Assert.True(Actioncollection.checkjointinarea(Hand(0.15f), JointType.HandRight, id));
            // The box is 0.4 wide, so a hand 0.2 from its centre lies on the edge and counts as
            // outside.
            Assert.False(Actioncollection.checkjointinarea(Hand(0.2f), JointType.HandRight, id));
            // Moving 0.3 further along Z alone also takes the hand out.
            Assert.False(Actioncollection.checkjointinarea(Hand(0f, 0.4f, 2.4f), JointType.HandRight, id));
        }

        /// <summary>Feeds right hand X positions and gives the index of the first frame the wave fires on, or -1.</summary>
        private static int Wave(IEnumerable<float> xs, int nofwave)
        {
            int i = 0;
            foreach (float x in xs)
            {
                if (Actioncollection.recognizewavehandright(Hand(x), nofwave))
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>Swings between -0.2 and 0.2 in 5 cm steps, turns at the ends.</summary>
        private static IEnumerable<float> Swings(int count)
        {
            var one = new[] { 0f, 0.05f, 0.1f, 0.15f, 0.2f, 0.15f, 0.1f, 0.05f, 0f, -0.05f, -0.1f, -0.15f, -0.2f, -0.15f, -0.1f, -0.05f };
            return Enumerable.Repeat(one, count).SelectMany(s => s);
        }

        [Fact]
        public void A_wave_needs_one_turn_more_than_set_within_the_time_limit()
        {
            Actioncollection.waverighthandareid = Box("Wave Right Hand", 2f);
            // A frame at the centre before each run starts the turn count from the same point.
            Actioncollection.recognizewavehandright(Hand(0), 2);
            // Turns come at 0.2 (frame 5), -0.2 (13), 0.2 (21) and -0.2 (29); the wave is reported one frame later.
            Assert.Equal(22, Wave(Swings(3), 2));
            Actioncollection.recognizewavehandright(Hand(0), 3);
            Assert.Equal(30, Wave(Swings(3), 3));

            Actioncollection.recognizewavehandright(Hand(0), 2);
            // Eight frames turn once at 0.2, one turn short of firing for a set of 2.
            Assert.Equal(-1, Wave(Swings(1).Take(8), 2));
            Thread.Sleep(Actioncollection.wavehandtimelimit + 300);
            // The time ran out: the turn made before counts no more.
            Assert.Equal(-1, Wave(Swings(1).Skip(8).Concat(Swings(1)).Take(14), 2));
        }

        [Fact]
        public void Hand_clasping_holds_until_the_hands_part_beyond_the_margin()
        {
            Actioncollection.handclaspareaid = Box("Hand Clasping", 2f);
            Func<float, bool> clasp = gap => Actioncollection.recognizehandtouch(Skel("HandLeft=0,0,2", "HandRight=" + gap.ToString(CultureInfo.InvariantCulture) + ",0,2"));
            float margin = Actioncollection.handstouchmargin, box = Appdata.boxmargines[Actioncollection.handclaspareaid];
            // The gaps are: apart, touching below the margin, held out to margin plus half a box,
            // parted beyond that, and back to margin plus half a box, which does not clasp again
            // because it is not below the margin.
            Assert.Equal(new[] { false, true, true, false, false },
                new[] { margin + box / 2, margin / 2, margin + box / 2, margin + box * 1.5f, margin + box / 2 }.Select(clasp));
        }

        [Fact]
        public void A_sweep_fires_once_a_period_in_its_own_direction()
        {
            Actioncollection.sweeprhrareid = Box("Sweep right, right hand", 3f);
            // The left sweep shares the same area, so only the direction tells the two apart.
            Actioncollection.sweeplhrareid = Actioncollection.sweeprhrareid;
            // The hand moves right from -0.3 to 0.25 in 5 cm steps.
            var right = Enumerable.Range(0, 12).Select(i => Hand(0.05f * i - 0.3f)).ToArray();
            // Waiting out the time limit first keeps an earlier sweep from blocking this one.
            Thread.Sleep(Actioncollection.sweephandtimelimit + 200);
            Assert.Equal(1, right.Count(Actioncollection.recsweeprighthandright));
            Assert.Equal(0, right.Count(Actioncollection.recsweeplefthandright));
            // The same frames again within the period give no second sweep.
            Assert.Equal(0, right.Count(Actioncollection.recsweeprighthandright));
            Thread.Sleep(Actioncollection.sweephandtimelimit + 200);
            Assert.Equal(1, right.Count(Actioncollection.recsweeprighthandright));
        }

        [Fact]
        public void An_area_is_entered_below_its_size_and_left_beyond_size_plus_margin_and_a_held_key_is_released()
        {
            int id = Box("Area 6 (Right hand)", 0.4f);
            Appdata.keymode = 1;
            Appdata.actkia[id] = new keyinfo { code = 'K', type = 1 };
            float margin = Appdata.boxmargines[id];
            var states = new List<int>();
            // Half the box is 0.2. At 0.19 the hand is inside; at 0.2 plus a quarter of the margin
            // it is outside the box but inside the margin; at 0.2 plus the whole margin it leaves.
            foreach (float x in new[] { 0.19f, 0.19f, 0.2f + margin / 4, 0.2f + margin, 0.19f })
            {
                app.Call("checkforactions", Hand(x));
                states.Add(Appdata.actkia[id].status);
                app.Call("performactions");
                Thread.Sleep(250);
            }
            // start, repeat, kept inside the margin, finish, start again
            Assert.Equal(new[] { 1, 2, 2, 3, 1 }, states.Take(4).Concat(new[] { states[4] }));
            Thread.Sleep(300);
            string[] log = app.LogLines();
            // 0x2 is the key-up flag. K is pressed repeatedly before the finish, released once,
            // and pressed again on re-entry.
            int up = Array.IndexOf(log, "key vk=0x4b scan=0 flags=0x2");
            Assert.True(up > 1 && log.Take(up).All(l => l == "key vk=0x4b scan=0 flags=0x0"));
            Assert.Equal("key vk=0x4b scan=0 flags=0x0", log[up + 1]);
            app.Call("finactions");
        }

        [Fact]
        public void The_mouse_wheel_counts_steps_from_a_reference_that_moves_with_each_step_and_mouse_input_with_shift_ends_with_its_key_up()
        {
            int id = Array.IndexOf(Appdata.areanames, "Area 6 (Right hand)");
            typeof(Main).GetField("activeareatoproc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app.Form, id);
            var skelactive = typeof(Main).GetField("skelactive", BindingFlags.NonPublic | BindingFlags.Instance);
            Appdata.actkia[id].paramint = (int)Appreg.wdir.wlup;
            Func<int, float, int> wheel = (status, y) =>
            {
                Appdata.actkia[id].status = status;
                skelactive.SetValue(app.Form, Hand(0, y));
                return (int)app.Call("getmousewheeldata");
            };
            // Status 1 only sets the reference and gives 0. With wlup a rising hand counts up and
            // a falling hand counts down.
            Assert.Equal(new[] { 0, 2, 0, 1, -3 }, new[] { wheel(1, 0f), wheel(2, 0.12f), wheel(2, 0.14f), wheel(2, 0.18f), wheel(2, 0.02f) });
            Appdata.actkia[id].paramint = (int)Appreg.wdir.wrdown;
            // With wrdown the sign turns: a hand falling from 0.2 to 0.04 gives a positive 3.
            Assert.Equal(new[] { 0, 3 }, new[] { wheel(1, 0.2f), wheel(2, 0.04f) });

            // A click, then a step of two, each with SHIFT: one event each, then SHIFT's key-up.
            Appdata.actkia[id].paramint = (int)Appreg.wdir.wlup;
            wheel(1, 0f);
            // Status 2 and the hand at 0.12 give the step of two used by the second call.
            Appdata.actkia[id].status = 2;
            skelactive.SetValue(app.Form, Hand(0, 0.12f));
            app.Call("sendmousemsg", -1, true, false, false, 1);
            app.Call("sendmousemsg", -4, true, false, false, 1);
            string down = "key vk=0x10 scan=0 flags=0x0", up = "key vk=0x10 scan=0 flags=0x2";
            // SHIFT goes down before and up after each mouse call. 0x3 and 0x5 are a move with
            // left down and left up, 0x801 is a move with the wheel, and data 240 is two wheel
            // steps of 120 for the hand 0.12 above its reference.
            Assert.Equal(new[] { down, "mouse dx=0 dy=0 data=0 flags=0x3", "mouse dx=0 dy=0 data=0 flags=0x5", up,
                down, "mouse dx=0 dy=0 data=240 flags=0x801", up }, app.LogLines());
        }

        [Fact]
        public void A_profile_field_that_fails_resets_its_area_or_key_and_the_next_area_reads_its_own_fields()
        {
            Area[] areas = Appdata.areas;
            keyinfo[] keys = Appdata.actkia;
            // Loading writes into these arrays, so the test works on other arrays and puts the
            // originals back in finally.
            Appdata.areas = (Area[])areas.Clone();
            Appdata.actkia = (keyinfo[])keys.Clone();
            try
            {
                // Area 1 fails at its Y size and its key at ALT; Area 2 and its key are whole.
                app.Call("loadactareadata", "[" + string.Concat(Enumerable.Repeat(S, 63)) + string.Join(S,
                    "0.1", "0.2", "0.3", "0.4", "x", "0.6", "2", "True", "65", "True", "x", "False", "0", "1", "p",
                    "0.5", "0", "0", "0.3", "0.3", "0.3", "3", "True", "66", "False", "False", "True", "0", "1", "q") + "]");
                // A failed area falls back to position 0, Y size 0.1 and inactive; its failed key
                // falls back to code 0 and no SHIFT.
                Assert.Equal(new object[] { 0f, 0.1f, false, 0, false },
                    new object[] { Appdata.areas[0].p.X, Appdata.areas[0].sy, Appdata.areas[0].active, Appdata.actkia[0].code, Appdata.actkia[0].shift });
                Assert.Equal(new object[] { 0.5f, 0.3f, JointType.HipCenter, true, true, 66, true, 1, "q" },
                    new object[] { Appdata.areas[1].p.X, Appdata.areas[1].sz, Appdata.areas[1].jtype, Appdata.areas[1].relatefix, Appdata.areas[1].active,
                        Appdata.actkia[1].code, Appdata.actkia[1].ctrl, Appdata.actkia[1].type, Appdata.actkia[1].param });
            }
            finally
            {
                Appdata.areas = areas;
                Appdata.actkia = keys;
            }
        }

        [Fact]
        public void A_recorded_gesture_follows_its_path_within_the_window_from_a_new_start_point()
        {
            var recactinfo = App.Field<List<Recactinfo>>(app.Form, "recactinfo");
            var kept = recactinfo.ToList();
            int start = App.Field<int>(app.Form, "recactstartid");
            Area area = Appdata.areas[start];
            try
            {
                recactinfo.Clear();
                // Ten points 1 cm apart along X, matched within 0.005 squared and a window of 3
                // points.
                recactinfo.Add(new Recactinfo { x = true, y = true, jtype = JointType.HandRight, dissenp2 = 0.005f * 0.005f, pointsen = 3,
                    recpoints = Enumerable.Range(0, 10).Select(i => new SkeletonPoint { X = 0.01f * i }).ToList() });
                // Called after the list changes, and again in finally, so the form follows the
                // list.
                app.Call("inirecordedactions");
                // A large active area at the start id keeps every frame inside it.
                Appdata.areas[start] = new Area { active = true, sx = 2, sy = 2, sz = 2, jtype = JointType.ShoulderCenter };
                Func<float, bool> at = x => (bool)app.Call("checkforrecordedact", Hand(x), start);
                // The start point, then a jump past the window of 3 points: that frame starts anew.
                Assert.Equal(new[] { false, false, false, false },
                    new[] { 0.5f, 0.51f, 0.56f, 0.56f }.Select(at));
                // From the new start at 0.56, points 1 to 8: point 8 lies within the last 3.
                Assert.Equal(new[] { false, false, false, false, false, false, false, true },
                    Enumerable.Range(1, 8).Select(i => at(0.56f + 0.01f * i)));
            }
            finally
            {
                recactinfo.Clear();
                recactinfo.AddRange(kept);
                app.Call("inirecordedactions");
                Appdata.areas[start] = area;
            }
        }
    }
}
