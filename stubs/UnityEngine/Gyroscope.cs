// Plain stand-in for the Unity engine's Gyroscope: it holds the readings a driver gives it
// (Engine.QueueGyro); nothing is read from a device. The rotation rate is already unbiased.
namespace UnityEngine
{
    public sealed class Gyroscope
    {
        public bool enabled { get; set; }

        public float updateInterval { get; set; }

        public Vector3 rotationRate { get; private set; }

        public Vector3 rotationRateUnbiased
        {
            get { return rotationRate; }
        }

        public Vector3 gravity { get; private set; }

        public Vector3 userAcceleration
        {
            get { return Vector3.zero; }
        }

        /// <summary>The device's tilt: none while it lies flat, face up (gravity along -z).</summary>
        public Quaternion attitude
        {
            get { return Quaternion.FromToRotation(-Vector3.forward, gravity); }
        }

        internal void Set(Vector3 rotationRate, Vector3 gravity)
        {
            this.rotationRate = rotationRate;
            this.gravity = gravity;
        }

        internal void Reset()
        {
            enabled = false;
            updateInterval = 0f;
            Set(Vector3.zero, Vector3.zero);
        }
    }
}
