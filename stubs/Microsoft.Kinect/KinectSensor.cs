// Stand-in for the Kinect SDK: a sensor that plays skeleton frames from the text file named by
// the environment variable KINECT_STUB_FRAMES (format in the README), one frame about every 33 ms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Microsoft.Kinect
{
    public enum KinectStatus
    {
        Connected
    }

    public enum DepthRange
    {
        Default,
        Near
    }

    public enum SkeletonTrackingMode
    {
        Default,
        Seated
    }

    public struct TransformSmoothParameters
    {
        public float Correction { get; set; }
        public float JitterRadius { get; set; }
        public float MaxDeviationRadius { get; set; }
        public float Prediction { get; set; }
        public float Smoothing { get; set; }
    }

    public class DepthImageStream
    {
        public DepthRange Range { get; set; }
    }

    public class SkeletonStream
    {
        public bool EnableTrackingInNearRange { get; set; }
        public SkeletonTrackingMode TrackingMode { get; set; }

        /// <summary>
        /// Does nothing here, and the smoothing values are ignored. Frames come after Start whether
        /// or not this is called, unlike the SDK.
        /// </summary>
        public void Enable(TransformSmoothParameters smoothParameters)
        {
        }

        public void Enable()
        {
        }
    }

    public class KinectSensor
    {
        private const string FramesVariable = "KINECT_STUB_FRAMES";
        private const int FrameInterval = 33;
        private static readonly KinectSensor only = new KinectSensor();

        private readonly object gate = new object();
        private Timer timer;
        private List<Skeleton[]> frames;
        private int next;
        private SynchronizationContext context;

        private KinectSensor()
        {
            DepthStream = new DepthImageStream();
            SkeletonStream = new SkeletonStream();
        }

        /// <summary>One connected sensor while KINECT_STUB_FRAMES names a file, none otherwise.</summary>
        public static IList<KinectSensor> KinectSensors
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(FramesVariable);
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    return new[] { only };
                return new KinectSensor[0];
            }
        }

        public KinectStatus Status
        {
            // Always Connected in this stub, unlike the SDK, which reports the sensor's actual
            // state.
            get { return KinectStatus.Connected; }
        }

        public DepthImageStream DepthStream { get; private set; }
        public SkeletonStream SkeletonStream { get; private set; }

        public event EventHandler<SkeletonFrameReadyEventArgs> SkeletonFrameReady;

        public void Start()
        {
            List<Skeleton[]> read = ReadFrames(Environment.GetEnvironmentVariable(FramesVariable));
            lock (gate)
            {
                StopTimer();
                frames = read;
                next = 0;
                context = SynchronizationContext.Current;
                timer = new Timer(Tick, null, FrameInterval, FrameInterval);
            }
        }

        public void Stop()
        {
            lock (gate)
            {
                StopTimer();
            }
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void Tick(object state)
        {
            Skeleton[] frame;
            SynchronizationContext target;
            Timer from;
            lock (gate)
            {
                if (timer == null || frames.Count == 0)
                    return;
                frame = frames[next];
                // After the last line, the last frame is sent again on every tick.
                if (next < frames.Count - 1)
                    next++;
                target = context;
                from = timer;
            }
            SendOrPostCallback raise = delegate
            {
                // A frame still queued when Stop or a new Start came is dropped.
                if (from != timer)
                    return;
                EventHandler<SkeletonFrameReadyEventArgs> handler = SkeletonFrameReady;
                if (handler != null)
                    handler(this, new SkeletonFrameReadyEventArgs(frame));
            };
            if (target != null)
                target.Post(raise, null);
            else
                raise(null);
        }

        /// <summary>
        /// One frame a line: skeletons split by '|', each a tracking id and Joint=x,y,z items.
        /// A joint a line leaves out keeps its position from the line before for that id.
        /// </summary>
        private static List<Skeleton[]> ReadFrames(string path)
        {
            var result = new List<Skeleton[]>();
            var last = new Dictionary<int, Skeleton>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                var frame = new List<Skeleton>();
                foreach (string part in line.Split('|'))
                {
                    string[] items = part.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (items.Length == 0)
                        continue;
                    var skel = new Skeleton();
                    skel.TrackingId = int.Parse(items[0], CultureInfo.InvariantCulture);
                    skel.TrackingState = SkeletonTrackingState.Tracked;
                    Skeleton before;
                    if (last.TryGetValue(skel.TrackingId, out before))
                        foreach (JointType jt in Enum.GetValues(typeof(JointType)))
                            skel.Joints[jt] = before.Joints[jt];
                    for (int i = 1; i < items.Length; i++)
                    {
                        string[] nameval = items[i].Split('=');
                        string[] xyz = nameval[1].Split(',');
                        var point = new SkeletonPoint();
                        point.X = float.Parse(xyz[0], CultureInfo.InvariantCulture);
                        point.Y = float.Parse(xyz[1], CultureInfo.InvariantCulture);
                        point.Z = float.Parse(xyz[2], CultureInfo.InvariantCulture);
                        var joint = new Joint();
                        joint.Position = point;
                        skel.Joints[(JointType)Enum.Parse(typeof(JointType), nameval[0])] = joint;
                    }
                    last[skel.TrackingId] = skel;
                    frame.Add(skel);
                }
                result.Add(frame.ToArray());
            }
            return result;
        }
    }
}
