// Stand-in for the Kinect SDK: the skeleton types that KTOI reads from each frame.
using System;
using System.Collections.Generic;

namespace Microsoft.Kinect
{
    /// <summary>
    /// Lacks the SDK's Spine, AnkleLeft and AnkleRight, so the values after HipCenter differ from
    /// the SDK's.
    /// </summary>
    public enum JointType
    {
        HipCenter,
        ShoulderCenter,
        Head,
        ShoulderLeft,
        ElbowLeft,
        WristLeft,
        HandLeft,
        ShoulderRight,
        ElbowRight,
        WristRight,
        HandRight,
        HipLeft,
        KneeLeft,
        FootLeft,
        HipRight,
        KneeRight,
        FootRight
    }

    /// <summary>A position in metres: X to the right, Y up, Z away from the sensor.</summary>
    public struct SkeletonPoint
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public static bool operator ==(SkeletonPoint a, SkeletonPoint b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(SkeletonPoint a, SkeletonPoint b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is SkeletonPoint && this == (SkeletonPoint)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }
    }

    public struct Joint
    {
        public SkeletonPoint Position { get; set; }
    }

    public class JointCollection
    {
        private readonly Joint[] joints = new Joint[Enum.GetValues(typeof(JointType)).Length];

        public Joint this[JointType jointType]
        {
            get { return joints[(int)jointType]; }
            set { joints[(int)jointType] = value; }
        }
    }

    public enum SkeletonTrackingState
    {
        NotTracked,
        Tracked
    }

    public class Skeleton
    {
        public Skeleton()
        {
            Joints = new JointCollection();
        }

        public JointCollection Joints { get; private set; }
        public SkeletonTrackingState TrackingState { get; set; }
        public int TrackingId { get; set; }
    }

    public class SkeletonFrame : IDisposable
    {
        private readonly Skeleton[] skeletons;

        internal SkeletonFrame(Skeleton[] skeletons)
        {
            this.skeletons = skeletons;
        }

        public int SkeletonArrayLength
        {
            // The skeletons on the frame's line, where the SDK always gives six, untracked ones
            // included.
            get { return skeletons.Length; }
        }

        public void CopySkeletonDataTo(Skeleton[] skeletonData)
        {
            Array.Copy(skeletons, skeletonData, skeletons.Length);
        }

        public void Dispose()
        {
        }
    }

    public class SkeletonFrameReadyEventArgs : EventArgs
    {
        private readonly Skeleton[] skeletons;

        internal SkeletonFrameReadyEventArgs(Skeleton[] skeletons)
        {
            this.skeletons = skeletons;
        }

        public SkeletonFrame OpenSkeletonFrame()
        {
            return new SkeletonFrame(skeletons);
        }
    }
}
