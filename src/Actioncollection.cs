/*
 * Recognizes hand gestures from Kinect skeleton frames: left- and right-hand waves, the two hands
 * touching, and single sweeps of either hand along X, Y or Z. A caller passes one skeleton and an
 * action id to checkforspecialactarea, which runs one step of the matching recognizer. Each
 * recognizer is a small state machine kept in static fields, so it advances one step per call and
 * can follow only one skeleton. The recognizers use checkjointinarea to require a hand to lie
 * inside a box from Appdata.areas. Each wave and sweep recognizer owns a System.Timers.Timer, and
 * its Elapsed handler sets a flag that makes the next call restart that recognizer from state 0.
 */
using System;
using System.Timers;
using Microsoft.Kinect;

namespace KTOI
{
    /// <summary>
    /// All members are static, so the program shares one set of gesture state. Tuning fields such
    /// as wavehandtimelimit or sweephandtimelimit must be assigned before the first recognizer
    /// call, because each timer reads its interval from them only once, when it is first set up.
    /// </summary>
    class Actioncollection
    {
        /// <summary>
        /// One timer per wave or sweep recognizer. Each is configured, and its Elapsed handler
        /// attached, on the first state-0 call of its recognizer. The handler disables the timer
        /// again, so each start yields at most one elapse.
        /// </summary>
        private static System.Timers.Timer waveletimer = new System.Timers.Timer();
        private static System.Timers.Timer waveritimer = new System.Timers.Timer();
        private static System.Timers.Timer sweeplhltimer = new System.Timers.Timer();
        private static System.Timers.Timer sweeprhltimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepuhltimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepdhltimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepfhltimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepbhltimer = new System.Timers.Timer();
        //right hand
        private static System.Timers.Timer sweeplhrtimer = new System.Timers.Timer();
        private static System.Timers.Timer sweeprhrtimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepuhrtimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepdhrtimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepfhrtimer = new System.Timers.Timer();
        private static System.Timers.Timer sweepbhrtimer = new System.Timers.Timer();

        /// <summary>
        /// Action ids that checkforspecialactarea switches on. The values are all distinct; the
        /// forward and backward sweeps use 12 to 15, after the right-hand ids 8 to 11.
        /// </summary>
        public const int WaveLeftHandid = 1;
        public const int WaveRightHandid = 2;
        public const int HandClaspingid = 3;
        public const int SweepLHLid = 4;
        public const int SweepRHLid = 5;
        public const int SweepUHLid = 6;
        public const int SweepDHLid = 7;
        public const int SweepFHLid =12;
        public const int SweepBHLid =13;
        public const int SweepLHRid = 8;
        public const int SweepRHRid = 9;
        public const int SweepUHRid = 10;
        public const int SweepDHRid = 11;
        public const int SweepFHRid =14;
        public const int SweepBHRid =15;

        /// <summary>
        /// Stores each recognizer's action id in Appdata.specialact, at the index held in that
        /// recognizer's area id field, so the area ids must be set first. While they keep their
        /// default of 0, every write goes to index 0 and the last one, SweepBHRid (15), is what
        /// remains.
        /// </summary>
        public static void setactioncollectionsid()
        {
            Appdata.specialact[wavelefthandareid] = WaveLeftHandid;
            Appdata.specialact[waverighthandareid] = WaveRightHandid;
            Appdata.specialact[handclaspareaid] = HandClaspingid;
            Appdata.specialact[sweeplhlareid] = SweepLHLid;
            Appdata.specialact[sweeprhlareid] = SweepRHLid;
            Appdata.specialact[sweepuhlareid] = SweepUHLid;
            Appdata.specialact[sweepdhlareid] = SweepDHLid;
            Appdata.specialact[sweepfhlareid] = SweepFHLid;
            Appdata.specialact[sweepbhlareid] = SweepBHLid;
            Appdata.specialact[sweeplhrareid] = SweepLHRid;
            Appdata.specialact[sweeprhrareid] = SweepRHRid;
            Appdata.specialact[sweepuhrareid] = SweepUHRid;
            Appdata.specialact[sweepdhrareid] = SweepDHRid;
            Appdata.specialact[sweepfhrareid] = SweepFHRid;
            Appdata.specialact[sweepbhrareid] = SweepBHRid;
        }
        /// <summary>
        /// Runs one step of the recognizer chosen by actid and returns whether that step reported
        /// the gesture. An id that matches no constant returns false and changes no state. Both
        /// wave cases pass Appdata.nottowavehand as the reversal count the wave must exceed.
        /// </summary>
        public static bool checkforspecialactarea(Skeleton skel, int actid)
        {
            bool ret = false;
            switch (actid)
            {
                case WaveLeftHandid:
                    ret = recognizewavehandleft(skel, Appdata.nottowavehand);
                    break;
                case WaveRightHandid:
                    ret = recognizewavehandright(skel, Appdata.nottowavehand);
                    break;
                case HandClaspingid:
                    ret = recognizehandtouch(skel);
                    break;
                case SweepLHLid:
                    ret = recsweeplefthandleft(skel);
                    break;
                case SweepRHLid:
                    ret = recsweeprighthandleft(skel);
                    break;
                case SweepUHLid:
                    ret = recsweepuphandleft(skel);
                    break;
                case SweepDHLid:
                    ret = recsweepdownhandleft(skel);
                    break;
                case SweepFHLid:
                    ret = recsweepforwardhandleft(skel);
                    break;
                case SweepBHLid:
                    ret = recsweepbackwardhandleft(skel);
                    break;
                case SweepLHRid:
                    ret = recsweeplefthandright(skel);
                    break;
                case SweepRHRid:
                    ret = recsweeprighthandright(skel);
                    break;
                case SweepUHRid:
                    ret = recsweepuphandright(skel);
                    break;
                case SweepDHRid:
                    ret = recsweepdownhandright(skel);
                    break;
                case SweepFHRid:
                    ret = recsweepforwardhandright(skel);
                    break;
                case SweepBHRid:
                    ret = recsweepbackwardhandright(skel);
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Tests whether the given joint of this skeleton lies inside the box of area areaid, using
        /// the area's base point, offset p and sizes sx, sy, sz from Appdata.areas.
        /// </summary>
        public static bool checkjointinarea(Skeleton skel, JointType jtype, int areaid)
        {
            SkeletonPoint diif = new SkeletonPoint();
            SkeletonPoint basepos = new SkeletonPoint();
            // relatefix chooses the base: the fixed point Main.fixpos, which is the same for every
            // skeleton, or the area's reference joint of this same skeleton, which moves with the
            // user. In both cases the offset p is added through gclass.addsp.
            if (Appdata.areas[areaid].relatefix == true)
                basepos = gclass.addsp(Main.fixpos, Appdata.areas[areaid].p);
            else
                basepos = gclass.addsp(skel.Joints[Appdata.areas[areaid].jtype].Position, Appdata.areas[areaid].p);
            // The joint's offset from the base, passed through the gclass helpers and scaled by
            // 2.0f, is what the sizes are compared against.
            diif = gclass.mulspc(gclass.abssp(gclass.subsp(skel.Joints[jtype].Position,basepos)),2.0f);
            // The comparisons are strict, so a component equal to its size counts as outside, and
            // failing any single axis rejects the joint.
            if (diif.X < Appdata.areas[areaid].sx && diif.Y < Appdata.areas[areaid].sy && diif.Z < Appdata.areas[areaid].sz)
                return true;
            return false;
        }

        #region wave

        /// <summary>
        /// Tuning shared by both wave recognizers. wavehandxmin is the distance from the anchor
        /// that a swing must exceed. wavehandstep is the smallest X change between samples that is
        /// evaluated at all. wavehandtimelimit is the timer interval in milliseconds.
        /// </summary>
        public static float wavehandxmin;
        public static float wavehandstep;
        public static int wavehandtimelimit;

        /// <summary>
        /// Left-wave state: 0 takes a new anchor, 1 waits for a swing away from the anchor, 2
        /// follows that swing until the hand comes back, and 3 reports the completed wave on the
        /// following call.
        /// </summary>
        private static int wavehandleftstate = 0;
        /// <summary>
        /// Reversals counted in the current attempt; cleared in states 0 and 3.
        /// </summary>
        public static int wavehandlecnt = 0;
        public static int wavelefthandareid = 0;
        /// <summary>
        /// Set to 1 by the Elapsed handler, which runs on a timer thread. The next recognizer call
        /// sees it, restarts from state 0, and clears it there.
        /// </summary>
        private static int wavehandletimecounter = 0;
        private static bool wavehandletimerst = false;
        /// <summary>
        /// wavehandlelastpos is the anchor X that swings are measured from, and wavehandlesteppos
        /// is the X of the last sample that passed the step test. wavehandlelastdis is the
        /// threshold a swing must pass in state 1, and in state 2 the largest distance from the
        /// anchor reached so far.
        /// </summary>
        private static float wavehandlelastpos = 0f;
        private static float wavehandlelastdis = 0f;
        private static float wavehandlesteppos = 0f;
        /// <summary>
        /// Flags the timeout and stops the timer, so the timer fires once per start.
        /// </summary>
        private static void waveletimerelpassed(object sender, System.EventArgs e)
        {
            wavehandletimecounter = 1;
            waveletimer.Enabled = false;
        }
        /// <summary>
        /// Counts back-and-forth swings of the left hand along X. It returns true once more than
        /// nofwave reversals are completed before the timer elapses. The timer starts at the first
        /// swing of an attempt and is not restarted between swings, so the whole sequence shares
        /// one interval. Example with nofwave = 2: three reversals are needed, and true comes on
        /// the call after the third, in state 3.
        /// </summary>
        public static bool recognizewavehandleft(Skeleton skel, int nofwave)
        {
            // A pending timeout discards the attempt in any state, including a finished wave still
            // waiting in state 3.
            if (wavehandletimecounter > 0)
                wavehandleftstate = 0;
            switch (wavehandleftstate)
            {
                case 0:
                    // The Elapsed handler is attached only once, guarded by this flag. A second
                    // attachment would run the handler twice. The interval is also read only here,
                    // so later changes to wavehandtimelimit have no effect on this timer.
                    if (wavehandletimerst == false)
                    {
                        waveletimer.Interval = wavehandtimelimit;
                        waveletimer.Enabled = false;
                        waveletimer.Elapsed += new System.Timers.ElapsedEventHandler(waveletimerelpassed);
                        wavehandletimerst = true;
                    }
                    // Anchor and step position start at the current hand X. Because lastdis starts
                    // at wavehandxmin, the first swing must travel more than that distance. This
                    // call returns false and only prepares the next one.
                    wavehandlelastpos = skel.Joints[JointType.HandLeft].Position.X;
                    wavehandlesteppos = wavehandlelastpos;
                    wavehandlelastdis = wavehandxmin;
                    wavehandleftstate = 1;
                    wavehandlecnt = 0;
                    wavehandletimecounter = 0;
                    break;
                case 1:
                    // The area is tested only while waiting for a swing; in state 2 the hand may
                    // leave the area without ending the attempt. A failed test returns false but
                    // keeps the state and anchors.
                    if (checkjointinarea(skel,JointType.HandLeft,wavelefthandareid) == false)
                        return false;
                    // Samples closer than wavehandstep to the last accepted sample are ignored,
                    // which filters jitter. Example with step 0.02, xmin 0.1 and anchor 0.0: the
                    // hand moving out in steps larger than 0.02 reaches 0.12, passes 0.1, and
                    // switches to state 2 with lastdis 0.12.
                    float diif = Math.Abs(wavehandlesteppos - skel.Joints[JointType.HandLeft].Position.X);
                    if (diif > wavehandstep)
                    {
                        wavehandlesteppos = skel.Joints[JointType.HandLeft].Position.X;
                        diif = Math.Abs(wavehandlelastpos - skel.Joints[JointType.HandLeft].Position.X);
                        if (diif > wavehandlelastdis)
                        {
                            wavehandlelastdis = diif;
                            wavehandleftstate = 2;
                            // The timer starts at the first swing only; after a reversal, state 1
                            // finds it already running, so later swings spend the same interval.
                            if (waveletimer.Enabled != true )
                            {
                                waveletimer.Enabled = true;
                            }
                        }
                    }
                    break;
                case 2:
                    // In state 2 each accepted sample either extends the swing, raising lastdis,
                    // or, if the hand is nearer the anchor than the peak, counts as a reversal.
                    diif = Math.Abs(wavehandlesteppos - skel.Joints[JointType.HandLeft].Position.X);
                    if (diif > wavehandstep)
                    {
                        wavehandlesteppos = skel.Joints[JointType.HandLeft].Position.X;
                        diif = Math.Abs(wavehandlelastpos - skel.Joints[JointType.HandLeft].Position.X);
                        if (diif < wavehandlelastdis)
                        {
                            // The reversal point becomes the new anchor and the threshold drops
                            // back to wavehandxmin. Example: after a peak at 0.12, a sample at
                            // 0.09 counts, the anchor becomes 0.09, and with xmin 0.1 the next
                            // swing must reach below -0.01 or above 0.19, since the distance is
                            // absolute.
                            wavehandlelastdis = wavehandxmin;
                            wavehandlelastpos = skel.Joints[JointType.HandLeft].Position.X;
                            wavehandlecnt++;
                            // The test is strictly greater, so nofwave + 1 reversals are needed;
                            // with nofwave = 0 a single reversal is enough.
                            if (wavehandlecnt > nofwave)
                                wavehandleftstate = 3;
                            else
                                wavehandleftstate = 1;
                        }
                        else
                            wavehandlelastdis = diif;
                    }
                    break;
                // Reached only on the call after the final reversal. The timer is stopped so that
                // it cannot flag a timeout, the anchors are reset, and true is returned once; the
                // next call begins a new attempt in state 0.
                case 3:
                    waveletimer.Enabled = false;
                    wavehandlelastpos = skel.Joints[JointType.HandLeft].Position.X;
                    wavehandlesteppos = wavehandlelastpos;
                    wavehandlelastdis = wavehandxmin;
                    wavehandleftstate = 0;
                    wavehandlecnt = 0;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Right-wave fields, matching the left-hand ones. They share wavehandxmin, wavehandstep
        /// and wavehandtimelimit with the left hand but keep their own state, anchors, counter and
        /// timer.
        /// </summary>
        private static int wavehandrightstate = 0;
        public static int wavehandricnt = 0;
        public static int waverighthandareid = 0;
        private static int wavehandritimecounter = 0;
        private static bool wavehandritimerst = false;
        private static float wavehandrilastpos = 0f;
        private static float wavehandrilastdis = 0f;
        private static float wavehandristeppos = 0f;
        /// <summary>
        /// Flags the right-hand timeout for the next call and stops the timer.
        /// </summary>
        private static void waveritimerelpassed(object sender, System.EventArgs e)
        {
            wavehandritimecounter = 1;
            waveritimer.Enabled = false;
        }
        /// <summary>
        /// Runs the same machine as recognizewavehandleft on the right hand's X. Its separate state
        /// and timer let both hands be followed in the same frame without disturbing each other.
        /// </summary>
        public static bool recognizewavehandright(Skeleton skel, int nofwave)
        {
           // A timeout flagged by waveritimer discards the right-hand attempt, whatever state it
           // has reached.
           if (wavehandritimecounter > 0)
                wavehandrightstate = 0;
            switch (wavehandrightstate)
            {
                case 0:
                    if (wavehandritimerst == false)
                    {
                        waveritimer.Interval = wavehandtimelimit;
                        waveritimer.Enabled = false;
                        waveritimer.Elapsed += new System.Timers.ElapsedEventHandler(waveritimerelpassed);
                        wavehandritimerst = true;
                    }
                    wavehandrilastpos = skel.Joints[JointType.HandRight].Position.X;
                    wavehandristeppos = wavehandrilastpos;
                    wavehandrilastdis = wavehandxmin;
                    wavehandrightstate = 1;
                    wavehandricnt = 0;
                    wavehandritimecounter = 0;
                    break;
                case 1:
                    // Uses waverighthandareid. As on the left side, only this waiting state tests
                    // the area.
                    if (checkjointinarea(skel,JointType.HandRight, waverighthandareid) == false)
                        return false;
                    float diif = Math.Abs(wavehandristeppos - skel.Joints[JointType.HandRight].Position.X);
                    if (diif > wavehandstep)
                    {
                        wavehandristeppos = skel.Joints[JointType.HandRight].Position.X;
                        diif = Math.Abs(wavehandrilastpos - skel.Joints[JointType.HandRight].Position.X);
                        if (diif > wavehandrilastdis)
                        {
                            wavehandrilastdis = diif;
                            wavehandrightstate = 2;
                            if (waveritimer.Enabled != true)
                            {
                                waveritimer.Enabled = true;
                            }
                        }
                    }
                    break;
                case 2:
                    diif = Math.Abs(wavehandristeppos - skel.Joints[JointType.HandRight].Position.X);
                    if (diif > wavehandstep)
                    {
                        wavehandristeppos = skel.Joints[JointType.HandRight].Position.X;
                        diif = Math.Abs(wavehandrilastpos - skel.Joints[JointType.HandRight].Position.X);
                        // A sample nearer the anchor than the largest distance reached counts as a
                        // reversal and re-anchors there; a farther one only raises the threshold.
                        if (diif < wavehandrilastdis)
                        {
                            wavehandrilastdis = wavehandxmin;
                            wavehandrilastpos = skel.Joints[JointType.HandRight].Position.X;
                            wavehandricnt++;
                            // The same strict test: nofwave + 1 reversals before state 3.
                            if (wavehandricnt > nofwave)
                                wavehandrightstate = 3;
                            else
                                wavehandrightstate = 1;
                        }
                        else
                            wavehandrilastdis = diif;
                    }
                    break;
                // Like the left hand, true arrives on the call after the last reversal, and the
                // timer is stopped first.
                case 3:
                    waveritimer.Enabled = false;
                    wavehandrilastpos = skel.Joints[JointType.HandRight].Position.X;
                    wavehandristeppos = wavehandrilastpos;
                    wavehandrilastdis = wavehandxmin;
                    wavehandrightstate = 0;
                    wavehandricnt = 0;
                    return true;
            }
            return false;
        }
        #endregion

        #region clasp hand
        /// <summary>
        /// The area that both hands must be in for a clasp to start. It is also the index into
        /// Appdata.boxmargines for the extra release margin.
        /// </summary>
        public static int handclaspareaid = 0;
        /// <summary>
        /// Largest gap between the hands, tested separately on each axis, for a clasp to start.
        /// </summary>
        public static float handstouchmargin;
        /// <summary>
        /// Result of the previous call. It switches the method between the strict entry test and
        /// the looser hold test.
        /// </summary>
        private static bool handtouchlaststate = false;
        /// <summary>
        /// Returns true on every call for as long as the hands stay together, not just once when
        /// they meet. A clasp starts when both hands are in the area and every axis gap is below
        /// handstouchmargin. It is then held, without any area test, until some axis gap exceeds
        /// handstouchmargin plus the area's box margin. Example with margin 0.05 and box margin
        /// 0.03: the hands must come within 0.05 to start and part beyond 0.08 to release.
        /// </summary>
        public static bool recognizehandtouch(Skeleton skel)
        {
            if (handtouchlaststate == true)
            {
                // Cleared first so that every early return below reports a release; after a
                // release, the next call goes through the full entry test.
                handtouchlaststate = false;
                float margin = handstouchmargin + Appdata.boxmargines[handclaspareaid];
                float diif = Math.Abs(skel.Joints[JointType.HandLeft].Position.X - skel.Joints[JointType.HandRight].Position.X);
                if (diif > margin)
                    return handtouchlaststate;
                diif = Math.Abs(skel.Joints[JointType.HandLeft].Position.Y - skel.Joints[JointType.HandRight].Position.Y);
                if (diif > margin)
                    return handtouchlaststate;
                diif = Math.Abs(skel.Joints[JointType.HandLeft].Position.Z - skel.Joints[JointType.HandRight].Position.Z);
                if (diif > margin)
                    return handtouchlaststate;
                // All three gaps are within the widened margin, so the clasp is still held.
                handtouchlaststate = true;
                return handtouchlaststate;
            }
            handtouchlaststate = false;
            // Both hands must be in the area before their gaps are compared.
            if (checkjointinarea(skel, JointType.HandLeft, handclaspareaid) == false)
                return handtouchlaststate;
            if (checkjointinarea(skel, JointType.HandRight, handclaspareaid) == false)
                return handtouchlaststate;
            // Each axis is tested in turn, and the first gap that is not below the margin ends the
            // test with false.
            float diif1 = Math.Abs(skel.Joints[JointType.HandLeft].Position.X - skel.Joints[JointType.HandRight].Position.X);
            if (diif1 < handstouchmargin)
            {
                float diif2 = Math.Abs(skel.Joints[JointType.HandLeft].Position.Y - skel.Joints[JointType.HandRight].Position.Y);
                if (diif2 < handstouchmargin)
                {
                    float diif3 = Math.Abs(skel.Joints[JointType.HandLeft].Position.Z - skel.Joints[JointType.HandRight].Position.Z);
                    if (diif3 < handstouchmargin)
                    {
                        handtouchlaststate = true;
                        return handtouchlaststate;
                    }
                }
            }
            return handtouchlaststate;
        }
        #endregion

        #region sweep left hand
        /// <summary>
        /// Shared by all twelve sweep recognizers. sweephandstep is the smallest move between
        /// evaluated samples, sweephandmindistance the travel from the anchor that counts as a
        /// sweep, and sweephandtimelimit the timer interval in milliseconds, read once per timer.
        /// </summary>
        public static float sweephandstep;
        public static float sweephandmindistance;
        public static int sweephandtimelimit;

        /// <summary>
        /// sweeplhltc is the timeout flag set by the handler. sweeplhlstate is the machine state: 0
        /// takes the anchor and starts the timer, 1 watches for the sweep, and 2, which has no
        /// case, waits after a detection until the timer elapses.
        /// </summary>
        private static int sweeplhltc = 0;
        private static int sweeplhlstate = 0;
        /// <summary>
        /// sweeplhllastpos is the anchor the total travel is measured from. sweeplhlsteppos is the
        /// last sample that moved at least one step in the sweep direction.
        /// </summary>
        private static bool sweeplhltimerst = false;
        private static float sweeplhllastpos = 0f;
        private static float sweeplhlsteppos = 0f;
        /// <summary>
        /// Runs on a timer thread; the flag it sets is read at the start of the next call.
        /// </summary>
        private static void sweeplefthandlefttimerelpassed(object sender, System.EventArgs e)
        {
            sweeplhltc = 1;
            sweeplhltimer.Enabled = false;
        }
        /// <summary>
        /// Area the left hand must be in during state 1; also the index used by
        /// setactioncollectionsid.
        /// </summary>
        public static int sweeplhlareid = 0;
  
        /// <summary>
        /// Detects one sweep of the left hand toward smaller X, and returns true on the single call
        /// where the travel from the anchor exceeds sweephandmindistance. The timer restarts at
        /// every state 0, and its elapse sends the machine back to state 0. So an attempt that does
        /// not finish within one interval is re-anchored, and after a detection no new one is
        /// reported until that interval ends.
        /// </summary>
        public static bool recsweeplefthandleft(Skeleton skel)
        {
            if (sweeplhltc > 0)
                sweeplhlstate = 0;
            switch (sweeplhlstate)
            {
                case 0:
                    if (sweeplhltimerst == false)
                    {
                        sweeplhltimer.Interval = sweephandtimelimit;
                        sweeplhltimer.Enabled = false;
                        sweeplhltimer.Elapsed += new ElapsedEventHandler(sweeplefthandlefttimerelpassed);
                        sweeplhltimerst = true;
                    }
                    // Unlike the wave recognizers, a sweep timer starts at state 0, so the
                    // interval covers the whole attempt from the moment the anchor is taken.
                    // Because the handler disables the timer, this check starts it again after
                    // each timeout.
                    if (sweeplhltimer.Enabled != true)
                        sweeplhltimer.Enabled = true;
                    sweeplhllastpos = skel.Joints[JointType.HandLeft].Position.X;
                    sweeplhlsteppos = sweeplhllastpos;
                    sweeplhlstate = 1;
                    sweeplhltc = 0;
                    break;
                case 1:
                    // Outside the area the call returns false and leaves both positions unchanged.
                    if (checkjointinarea(skel, JointType.HandLeft, sweeplhlareid) == false)
                        return false;
                    // Positive diif means the hand moved toward smaller X since the last accepted
                    // sample. Example with step 0.02, min distance 0.3 and anchor 0.5: samples
                    // 0.47, 0.44 and so on each pass the step test and move steppos, and at 0.18
                    // the travel of 0.32 exceeds 0.3, so true is returned.
                    float diif = sweeplhlsteppos - skel.Joints[JointType.HandLeft].Position.X;
                    // A move back of more than two steps from steppos shifts only the anchor, so
                    // travel is counted again from the turning point while steppos stays put.
                    // Example: from steppos 0.47 the hand returns to 0.52, diif is -0.05 < -0.04,
                    // the anchor becomes 0.52, and the next accepted sample must be below 0.45.
                    if (diif > sweephandstep)
                    {
                        sweeplhlsteppos = skel.Joints[JointType.HandLeft].Position.X;
                        diif = sweeplhllastpos - skel.Joints[JointType.HandLeft].Position.X;
                        if (diif > sweephandmindistance)
                        {
                            // State 2 has no case, so later calls return false until the timer
                            // flag forces state 0. Since the timer started at state 0, this wait
                            // lasts only what is left of that interval.
                            sweeplhlstate = 2;
                            sweeplhllastpos = skel.Joints[JointType.HandLeft].Position.X;
                            sweeplhlsteppos = sweeplhllastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweeplhllastpos = skel.Joints[JointType.HandLeft].Position.X;
                    break;
            }
            return false;
        }

        private static int sweeprhltc = 0;
        private static int sweeprhlstate = 0;
        private static bool sweeprhltimerst = false;
        private static float sweeprhllastpos = 0f;
        private static float sweeprhlsteppos = 0f;
        private static void sweeprighhandlefttimerelpassed(object sender, System.EventArgs e)
        {
            sweeprhltc = 1;
            sweeprhltimer.Enabled = false;
        }
        public static int sweeprhlareid = 0;
        /// <summary>
        /// Same machine as recsweeplefthandleft, again on the left hand, but it detects a sweep
        /// toward larger X: both differences are current minus stored.
        /// </summary>
        public static bool recsweeprighthandleft(Skeleton skel)
        {
            if (sweeprhltc > 0)
                sweeprhlstate = 0;
            switch (sweeprhlstate)
            {
                case 0:
                    if (sweeprhltimerst == false)
                    {
                        sweeprhltimer.Interval = sweephandtimelimit;
                        sweeprhltimer.Enabled = false;
                        sweeprhltimer.Elapsed += new ElapsedEventHandler(sweeprighhandlefttimerelpassed);
                        sweeprhltimerst = true;
                    }
                    if (sweeprhltimer.Enabled != true)
                        sweeprhltimer.Enabled = true;
                    sweeprhllastpos = skel.Joints[JointType.HandLeft].Position.X;
                    sweeprhlsteppos = sweeprhllastpos;
                    sweeprhlstate = 1;
                    sweeprhltc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandLeft, sweeprhlareid) == false)
                        return false;
                    // Positive when X grew since steppos. Example with min distance 0.3 and anchor
                    // 0.1: true once accepted samples pass 0.4. A drop of more than two steps
                    // moves the anchor.
                    float diif = skel.Joints[JointType.HandLeft].Position.X - sweeprhlsteppos;
                    if (diif > sweephandstep)
                    {
                        sweeprhlsteppos = skel.Joints[JointType.HandLeft].Position.X;
                        diif = skel.Joints[JointType.HandLeft].Position.X - sweeprhllastpos;
                        if (diif > sweephandmindistance)
                        {
                            sweeprhlstate = 2;
                            sweeprhllastpos = skel.Joints[JointType.HandLeft].Position.X;
                            sweeprhlsteppos = sweeprhllastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweeprhllastpos = skel.Joints[JointType.HandLeft].Position.X;
                    break;
            }
            return false;
        }

        private static int sweepuhltc = 0;
        private static int sweepuhlstate = 0;
        private static bool sweepuhltimerst = false;
        private static float sweepuhllastpos = 0f;
        private static float sweepuhlsteppos = 0f;
        private static void sweepuphandlefttimerelpassed(object sender, System.EventArgs e)
        {
            sweepuhltc = 1;
            sweepuhltimer.Enabled = false;
        }
        public static int sweepuhlareid = 0;
        /// <summary>
        /// Left-hand sweep toward larger Y, using the hand's Y coordinate for anchor, steps and
        /// travel.
        /// </summary>
        public static bool recsweepuphandleft(Skeleton skel)
        {
            if (sweepuhltc > 0)
                sweepuhlstate = 0;
            switch (sweepuhlstate)
            {
                case 0:
                    if (sweepuhltimerst == false)
                    {
                        sweepuhltimer.Interval = sweephandtimelimit;
                        sweepuhltimer.Enabled = false;
                        sweepuhltimer.Elapsed += new ElapsedEventHandler(sweepuphandlefttimerelpassed);
                        sweepuhltimerst = true;
                    }
                    if (sweepuhltimer.Enabled != true)
                        sweepuhltimer.Enabled = true;
                    sweepuhllastpos = skel.Joints[JointType.HandLeft].Position.Y;
                    sweepuhlsteppos = sweepuhllastpos;
                    sweepuhlstate = 1;
                    sweepuhltc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandLeft, sweepuhlareid) == false)
                        return false;
                    // Positive when the hand rose. A rise of more than sweephandmindistance from
                    // the anchor taken at state 0, or from the last re-anchor, reports the sweep.
                    float diif = skel.Joints[JointType.HandLeft].Position.Y - sweepuhlsteppos;
                    if (diif > sweephandstep)
                    {
                        sweepuhlsteppos = skel.Joints[JointType.HandLeft].Position.Y;
                        diif = skel.Joints[JointType.HandLeft].Position.Y - sweepuhllastpos;
                        if (diif > sweephandmindistance)
                        {
                            sweepuhlstate = 2;
                            sweepuhllastpos = skel.Joints[JointType.HandLeft].Position.Y;
                            sweepuhlsteppos = sweepuhllastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepuhllastpos = skel.Joints[JointType.HandLeft].Position.Y;
                    break;
            }
            return false;
        }

        private static int sweepdhltc = 0;
        private static int sweepdhlstate = 0;
        private static bool sweepdhltimerst = false;
        private static float sweepdhllastpos = 0f;
        private static float sweepdhlsteppos = 0f;
        private static void sweepdownhandlefttimerelpassed(object sender, System.EventArgs e)
        {
            sweepdhltc = 1;
            sweepdhltimer.Enabled = false;
        }
        public static int sweepdhlareid = 0;
        /// <summary>
        /// Left-hand sweep toward smaller Y.
        /// </summary>
        public static bool recsweepdownhandleft(Skeleton skel)
        {
            if (sweepdhltc > 0)
                sweepdhlstate = 0;
            switch (sweepdhlstate)
            {
                case 0:
                    if (sweepdhltimerst == false)
                    {
                        sweepdhltimer.Interval = sweephandtimelimit;
                        sweepdhltimer.Enabled = false;
                        sweepdhltimer.Elapsed += new ElapsedEventHandler(sweepdownhandlefttimerelpassed);
                        sweepdhltimerst = true;
                    }
                    if (sweepdhltimer.Enabled != true)
                        sweepdhltimer.Enabled = true;
                    sweepdhllastpos = skel.Joints[JointType.HandLeft].Position.Y;
                    sweepdhlsteppos = sweepdhllastpos;
                    sweepdhlstate = 1;
                    sweepdhltc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandLeft, sweepdhlareid) == false)
                        return false;
                    // Stored minus current, so positive when the hand went down; a rise of more
                    // than two steps moves the anchor up to the new position.
                    float diif = sweepdhlsteppos - skel.Joints[JointType.HandLeft].Position.Y;
                    if (diif > sweephandstep)
                    {
                        sweepdhlsteppos = skel.Joints[JointType.HandLeft].Position.Y;
                        diif = sweepdhllastpos - skel.Joints[JointType.HandLeft].Position.Y;
                        if (diif > sweephandmindistance)
                        {
                            sweepdhlstate = 2;
                            sweepdhllastpos = skel.Joints[JointType.HandLeft].Position.Y;
                            sweepdhlsteppos = sweepdhllastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepdhllastpos = skel.Joints[JointType.HandLeft].Position.Y;
                    break;
            }
            return false;
        }

        private static int sweepfhltc = 0;
        private static int sweepfhlstate = 0;
        private static bool sweepfhltimerst = false;
        private static float sweepfhllastpos = 0f;
        private static float sweepfhlsteppos = 0f;
        private static void sweepforwardhandlefttimerelpassed(object sender, System.EventArgs e)
        {
            sweepfhltc = 1;
            sweepfhltimer.Enabled = false;
        }
        public static int sweepfhlareid = 0;
        /// <summary>
        /// Left-hand sweep toward smaller Z. In Kinect skeleton space Z is the distance from the
        /// sensor, so this is a push toward it.
        /// </summary>
        public static bool recsweepforwardhandleft(Skeleton skel)
        {
            if (sweepfhltc > 0)
                sweepfhlstate = 0;
            switch (sweepfhlstate)
            {
                case 0:
                    if (sweepfhltimerst == false)
                    {
                        sweepfhltimer.Interval = sweephandtimelimit;
                        sweepfhltimer.Enabled = false;
                        sweepfhltimer.Elapsed += new ElapsedEventHandler(sweepforwardhandlefttimerelpassed);
                        sweepfhltimerst = true;
                    }
                    if (sweepfhltimer.Enabled != true)
                        sweepfhltimer.Enabled = true;
                    sweepfhllastpos = skel.Joints[JointType.HandLeft].Position.Z;
                    sweepfhlsteppos = sweepfhllastpos;
                    sweepfhlstate = 1;
                    sweepfhltc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandLeft, sweepfhlareid) == false)
                        return false;
                    // Positive when Z fell. Example with min distance 0.3 and anchor 2.0: true
                    // once accepted samples get below 1.7.
                    float diif = sweepfhlsteppos - skel.Joints[JointType.HandLeft].Position.Z;
                    if (diif > sweephandstep)
                    {
                        sweepfhlsteppos = skel.Joints[JointType.HandLeft].Position.Z;
                        diif = sweepfhllastpos - skel.Joints[JointType.HandLeft].Position.Z;
                        if (diif > sweephandmindistance)
                        {
                            sweepfhlstate = 2;
                            sweepfhllastpos = skel.Joints[JointType.HandLeft].Position.Z;
                            sweepfhlsteppos = sweepfhllastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepfhllastpos = skel.Joints[JointType.HandLeft].Position.Z;
                    break;
            }
            return false;
        }

        private static int sweepbhltc = 0;
        private static int sweepbhlstate = 0;
        private static bool sweepbhltimerst = false;
        private static float sweepbhllastpos = 0f;
        private static float sweepbhlsteppos = 0f;
        private static void sweepbackwardhandlefttimerelpassed(object sender, System.EventArgs e)
        {
            sweepbhltc = 1;
            sweepbhltimer.Enabled = false;
        }
        public static int sweepbhlareid = 0;
        /// <summary>
        /// Left-hand sweep toward larger Z, away from the sensor.
        /// </summary>
        public static bool recsweepbackwardhandleft(Skeleton skel)
        {
            if (sweepbhltc > 0)
                sweepbhlstate = 0;
            switch (sweepbhlstate)
            {
                case 0:
                    if (sweepbhltimerst == false)
                    {
                        sweepbhltimer.Interval = sweephandtimelimit;
                        sweepbhltimer.Enabled = false;
                        sweepbhltimer.Elapsed += new ElapsedEventHandler(sweepbackwardhandlefttimerelpassed);
                        sweepbhltimerst = true;
                    }
                    if (sweepbhltimer.Enabled != true)
                        sweepbhltimer.Enabled = true;
                    sweepbhllastpos = skel.Joints[JointType.HandLeft].Position.Z;
                    sweepbhlsteppos = sweepbhllastpos;
                    sweepbhlstate = 1;
                    sweepbhltc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandLeft, sweepbhlareid) == false)
                        return false;
                    // Current minus stored, positive when Z grew; a fall of more than two steps
                    // re-anchors.
                    float diif = skel.Joints[JointType.HandLeft].Position.Z - sweepbhlsteppos;
                    if (diif > sweephandstep)
                    {
                        sweepbhlsteppos = skel.Joints[JointType.HandLeft].Position.Z;
                        diif = skel.Joints[JointType.HandLeft].Position.Z - sweepbhllastpos;
                        if (diif > sweephandmindistance)
                        {
                            sweepbhlstate = 2;
                            sweepbhllastpos = skel.Joints[JointType.HandLeft].Position.Z;
                            sweepbhlsteppos = sweepbhllastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepbhllastpos = skel.Joints[JointType.HandLeft].Position.Z;
                    break;
            }
            return false;
        }
        #endregion

        #region sweep right hand
        /// <summary>
        /// Right-hand sweep state, one set per direction, with the same roles as the left-hand
        /// fields.
        /// </summary>
        private static int sweeplhrtc = 0;
        private static int sweeplhrstate = 0;
        private static bool sweeplhrtimerst = false;
        private static float sweeplhrlastpos = 0f;
        private static float sweeplhrsteppos = 0f;
        private static void sweeplefthandrighttimerelpassed(object sender, System.EventArgs e)
        {
            sweeplhrtc = 1;
            sweeplhrtimer.Enabled = false;
        }
        public static int sweeplhrareid = 0;
        /// <summary>
        /// Right-hand sweep toward smaller X, tested against area sweeplhrareid.
        /// </summary>
        public static bool recsweeplefthandright(Skeleton skel)
        {
            if (sweeplhrtc > 0)
                sweeplhrstate = 0;
            switch (sweeplhrstate)
            {
                case 0:
                    if (sweeplhrtimerst == false)
                    {
                        sweeplhrtimer.Interval = sweephandtimelimit;
                        sweeplhrtimer.Enabled = false;
                        sweeplhrtimer.Elapsed += new ElapsedEventHandler(sweeplefthandrighttimerelpassed);
                        sweeplhrtimerst = true;
                    }
                    if (sweeplhrtimer.Enabled != true)
                        sweeplhrtimer.Enabled = true;
                    sweeplhrlastpos = skel.Joints[JointType.HandRight].Position.X;
                    sweeplhrsteppos = sweeplhrlastpos;
                    sweeplhrstate = 1;
                    sweeplhrtc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandRight, sweeplhrareid) == false)
                        return false;
                    // Stored minus current, positive when the right hand's X fell.
                    float diif = sweeplhrsteppos - skel.Joints[JointType.HandRight].Position.X;
                    if (diif > sweephandstep)
                    {
                        sweeplhrsteppos = skel.Joints[JointType.HandRight].Position.X;
                        diif = sweeplhrlastpos - skel.Joints[JointType.HandRight].Position.X;
                        if (diif > sweephandmindistance)
                        {
                            sweeplhrstate = 2;
                            sweeplhrlastpos = skel.Joints[JointType.HandRight].Position.X;
                            sweeplhrsteppos = sweeplhrlastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweeplhrlastpos = skel.Joints[JointType.HandRight].Position.X;
                    break;
            }
            return false;
        }

        private static int sweeprhrtc = 0;
        private static int sweeprhrstate = 0;
        private static bool sweeprhrtimerst = false;
        private static float sweeprhrlastpos = 0f;
        private static float sweeprhrsteppos = 0f;
        private static void sweeprighhandrighttimerelpassed(object sender, System.EventArgs e)
        {
            sweeprhrtc = 1;
            sweeprhrtimer.Enabled = false;
        }
        public static int sweeprhrareid = 0;
        /// <summary>
        /// Right-hand sweep toward larger X.
        /// </summary>
        public static bool recsweeprighthandright(Skeleton skel)
        {
            if (sweeprhrtc > 0)
                sweeprhrstate = 0;
            switch (sweeprhrstate)
            {
                case 0:
                    if (sweeprhrtimerst == false)
                    {
                        sweeprhrtimer.Interval = sweephandtimelimit;
                        sweeprhrtimer.Enabled = false;
                        sweeprhrtimer.Elapsed += new ElapsedEventHandler(sweeprighhandrighttimerelpassed);
                        sweeprhrtimerst = true;
                    }
                    if (sweeprhrtimer.Enabled != true)
                        sweeprhrtimer.Enabled = true;
                    sweeprhrlastpos = skel.Joints[JointType.HandRight].Position.X;
                    sweeprhrsteppos = sweeprhrlastpos;
                    sweeprhrstate = 1;
                    sweeprhrtc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandRight, sweeprhrareid) == false)
                        return false;
                    // Current minus stored, positive when X grew; a fall of more than two steps
                    // re-anchors.
                    float diif = skel.Joints[JointType.HandRight].Position.X - sweeprhrsteppos;
                    if (diif > sweephandstep)
                    {
                        sweeprhrsteppos = skel.Joints[JointType.HandRight].Position.X;
                        diif = skel.Joints[JointType.HandRight].Position.X - sweeprhrlastpos;
                        if (diif > sweephandmindistance)
                        {
                            sweeprhrstate = 2;
                            sweeprhrlastpos = skel.Joints[JointType.HandRight].Position.X;
                            sweeprhrsteppos = sweeprhrlastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweeprhrlastpos = skel.Joints[JointType.HandRight].Position.X;
                    break;
            }
            return false;
        }

        private static int sweepuhrtc = 0;
        private static int sweepuhrstate = 0;
        private static bool sweepuhrtimerst = false;
        private static float sweepuhrlastpos = 0f;
        private static float sweepuhrsteppos = 0f;
        private static void sweepuphandrighttimerelpassed(object sender, System.EventArgs e)
        {
            sweepuhrtc = 1;
            sweepuhrtimer.Enabled = false;
        }
        public static int sweepuhrareid = 0;
        /// <summary>
        /// Right-hand sweep toward larger Y.
        /// </summary>
        public static bool recsweepuphandright(Skeleton skel)
        {
            if (sweepuhrtc > 0)
                sweepuhrstate = 0;
            switch (sweepuhrstate)
            {
                case 0:
                    if (sweepuhrtimerst == false)
                    {
                        sweepuhrtimer.Interval = sweephandtimelimit;
                        sweepuhrtimer.Enabled = false;
                        sweepuhrtimer.Elapsed += new ElapsedEventHandler(sweepuphandrighttimerelpassed);
                        sweepuhrtimerst = true;
                    }
                    if (sweepuhrtimer.Enabled != true)
                        sweepuhrtimer.Enabled = true;
                    sweepuhrlastpos = skel.Joints[JointType.HandRight].Position.Y;
                    sweepuhrsteppos = sweepuhrlastpos;
                    sweepuhrstate = 1;
                    sweepuhrtc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandRight, sweepuhrareid) == false)
                        return false;
                    // Positive when the right hand rose since the last accepted sample.
                    float diif = skel.Joints[JointType.HandRight].Position.Y - sweepuhrsteppos;
                    if (diif > sweephandstep)
                    {
                        sweepuhrsteppos = skel.Joints[JointType.HandRight].Position.Y;
                        diif = skel.Joints[JointType.HandRight].Position.Y - sweepuhrlastpos;
                        if (diif > sweephandmindistance)
                        {
                            sweepuhrstate = 2;
                            sweepuhrlastpos = skel.Joints[JointType.HandRight].Position.Y;
                            sweepuhrsteppos = sweepuhrlastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepuhrlastpos = skel.Joints[JointType.HandRight].Position.Y;
                    break;
            }
            return false;
        }

        private static int sweepdhrtc = 0;
        private static int sweepdhrstate = 0;
        private static bool sweepdhrtimerst = false;
        private static float sweepdhrlastpos = 0f;
        private static float sweepdhrsteppos = 0f;
        private static void sweepdownhandrighttimerelpassed(object sender, System.EventArgs e)
        {
            sweepdhrtc = 1;
            sweepdhrtimer.Enabled = false;
        }
        public static int sweepdhrareid = 0;
        /// <summary>
        /// Right-hand sweep toward smaller Y.
        /// </summary>
        public static bool recsweepdownhandright(Skeleton skel)
        {
            if (sweepdhrtc > 0)
                sweepdhrstate = 0;
            switch (sweepdhrstate)
            {
                case 0:
                    if (sweepdhrtimerst == false)
                    {
                        sweepdhrtimer.Interval = sweephandtimelimit;
                        sweepdhrtimer.Enabled = false;
                        sweepdhrtimer.Elapsed += new ElapsedEventHandler(sweepdownhandrighttimerelpassed);
                        sweepdhrtimerst = true;
                    }
                    if (sweepdhrtimer.Enabled != true)
                        sweepdhrtimer.Enabled = true;
                    sweepdhrlastpos = skel.Joints[JointType.HandRight].Position.Y;
                    sweepdhrsteppos = sweepdhrlastpos;
                    sweepdhrstate = 1;
                    sweepdhrtc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandRight, sweepdhrareid) == false)
                        return false;
                    // Stored minus current, positive when the right hand went down.
                    float diif = sweepdhrsteppos - skel.Joints[JointType.HandRight].Position.Y;
                    if (diif > sweephandstep)
                    {
                        sweepdhrsteppos = skel.Joints[JointType.HandRight].Position.Y;
                        diif = sweepdhrlastpos - skel.Joints[JointType.HandRight].Position.Y;
                        if (diif > sweephandmindistance)
                        {
                            sweepdhrstate = 2;
                            sweepdhrlastpos = skel.Joints[JointType.HandRight].Position.Y;
                            sweepdhrsteppos = sweepdhrlastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepdhrlastpos = skel.Joints[JointType.HandRight].Position.Y;
                    break;
            }
            return false;
        }

        private static int sweepfhrtc = 0;
        private static int sweepfhrstate = 0;
        private static bool sweepfhrtimerst = false;
        private static float sweepfhrlastpos = 0f;
        private static float sweepfhrsteppos = 0f;
        private static void sweepforwardhandrighttimerelpassed(object sender, System.EventArgs e)
        {
            sweepfhrtc = 1;
            sweepfhrtimer.Enabled = false;
        }
        public static int sweepfhrareid = 0;
        /// <summary>
        /// Right-hand sweep toward smaller Z, toward the sensor.
        /// </summary>
        public static bool recsweepforwardhandright(Skeleton skel)
        {
            if (sweepfhrtc > 0)
                sweepfhrstate = 0;
            switch (sweepfhrstate)
            {
                case 0:
                    if (sweepfhrtimerst == false)
                    {
                        sweepfhrtimer.Interval = sweephandtimelimit;
                        sweepfhrtimer.Enabled = false;
                        sweepfhrtimer.Elapsed += new ElapsedEventHandler(sweepforwardhandrighttimerelpassed);
                        sweepfhrtimerst = true;
                    }
                    if (sweepfhrtimer.Enabled != true)
                        sweepfhrtimer.Enabled = true;
                    sweepfhrlastpos = skel.Joints[JointType.HandRight].Position.Z;
                    sweepfhrsteppos = sweepfhrlastpos;
                    sweepfhrstate = 1;
                    sweepfhrtc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandRight, sweepfhrareid) == false)
                        return false;
                    // Positive when the right hand's Z fell.
                    float diif = sweepfhrsteppos - skel.Joints[JointType.HandRight].Position.Z;
                    if (diif > sweephandstep)
                    {
                        sweepfhrsteppos = skel.Joints[JointType.HandRight].Position.Z;
                        diif = sweepfhrlastpos - skel.Joints[JointType.HandRight].Position.Z;
                        if (diif > sweephandmindistance)
                        {
                            sweepfhrstate = 2;
                            sweepfhrlastpos = skel.Joints[JointType.HandRight].Position.Z;
                            sweepfhrsteppos = sweepfhrlastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepfhrlastpos = skel.Joints[JointType.HandRight].Position.Z;
                    break;
            }
            return false;
        }

        private static int sweepbhrtc = 0;
        private static int sweepbhrstate = 0;
        private static bool sweepbhrtimerst = false;
        private static float sweepbhrlastpos = 0f;
        private static float sweepbhrsteppos = 0f;
        private static void sweepbackwardhandrighttimerelpassed(object sender, System.EventArgs e)
        {
            sweepbhrtc = 1;
            sweepbhrtimer.Enabled = false;
        }
        public static int sweepbhrareid = 0;
        /// <summary>
        /// Right-hand sweep toward larger Z, away from the sensor.
        /// </summary>
        public static bool recsweepbackwardhandright(Skeleton skel)
        {
            if (sweepbhrtc > 0)
                sweepbhrstate = 0;
            switch (sweepbhrstate)
            {
                case 0:
                    if (sweepbhrtimerst == false)
                    {
                        sweepbhrtimer.Interval = sweephandtimelimit;
                        sweepbhrtimer.Enabled = false;
                        sweepbhrtimer.Elapsed += new ElapsedEventHandler(sweepbackwardhandrighttimerelpassed);
                        sweepbhrtimerst = true;
                    }
                    if (sweepbhrtimer.Enabled != true)
                        sweepbhrtimer.Enabled = true;
                    sweepbhrlastpos = skel.Joints[JointType.HandRight].Position.Z;
                    sweepbhrsteppos = sweepbhrlastpos;
                    sweepbhrstate = 1;
                    sweepbhrtc = 0;
                    break;
                case 1:
                    if (checkjointinarea(skel, JointType.HandRight, sweepbhrareid) == false)
                        return false;
                    // Current minus stored, positive when the right hand's Z grew; a fall of more
                    // than two steps re-anchors.
                    float diif = skel.Joints[JointType.HandRight].Position.Z - sweepbhrsteppos;
                    if (diif > sweephandstep)
                    {
                        sweepbhrsteppos = skel.Joints[JointType.HandRight].Position.Z;
                        diif = skel.Joints[JointType.HandRight].Position.Z - sweepbhrlastpos;
                        if (diif > sweephandmindistance)
                        {
                            // After this true, state 2 holds until the timer elapses, and any
                            // movement in the meantime is ignored.
                            sweepbhrstate = 2;
                            sweepbhrlastpos = skel.Joints[JointType.HandRight].Position.Z;
                            sweepbhrsteppos = sweepbhrlastpos;
                            return true;
                        }
                    }
                    else if (diif < -2 * sweephandstep)
                        sweepbhrlastpos = skel.Joints[JointType.HandRight].Position.Z;
                    break;
            }
            return false;
        }
        #endregion
    }
}
