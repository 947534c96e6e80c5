// Stand-in for the Ekc/Ekc.Comp electronic licence key components, whose key device and SDK are not
// here. It always refuses: detection raises the not-registered event, CheckKey is false, and nothing
// sets a UserID.
using System;

namespace Ekc.Comp
{
    public enum TActiveKeyType { akNormal }

    public class DetectionEventArgs : EventArgs { }
    public class DetectionErrorEventArgs : EventArgs { }
    public class SystemChangeEventArgs : EventArgs { }
    public class ExpirationEventArgs : EventArgs { }
    public class BackgroundErrorEventArgs : EventArgs { }
    public class BackgroundEventArgs : EventArgs { }

    public class KeyProperties
    {
        public UInt32 UserID { get; set; }
        public UInt32 Modules { get; set; }
    }

    public class SuccessEventArgs : EventArgs
    {
        public UInt16 IndexedValue { get; set; }
        public UInt16 ReturnedValue { get; set; }
        public TActiveKeyType ActiveKeyType { get; set; }
        public KeyProperties KeyProperties { get; set; }
    }

    public delegate void DetectionEventHandler(object sender, DetectionEventArgs e);
    public delegate void SuccessEventHandler(object sender, SuccessEventArgs e);
    public delegate void DetectionErrorEventHandler(object sender, DetectionErrorEventArgs e);
    public delegate void SystemChangeEventHandler(object sender, SystemChangeEventArgs e);
    public delegate void ExpirationEventHandler(object sender, ExpirationEventArgs e);

    public class KeyValue
    {
        public string KeyValueCode { get; set; }
        public int KeyValueIndex { get; set; }
        public bool Enabled { get; set; }
        public UInt16 Key01 { get; set; }
        public UInt16 Key02 { get; set; }
        public UInt16 Key03 { get; set; }
        public UInt16 Key04 { get; set; }
        public UInt16 Key05 { get; set; }
        public UInt16 Key06 { get; set; }
        public UInt16 Key07 { get; set; }
        public UInt16 Key08 { get; set; }
        public UInt16 Key09 { get; set; }
        public UInt16 Key10 { get; set; }
        public UInt16 Value01 { get; set; }
        public UInt16 Value02 { get; set; }
        public UInt16 Value03 { get; set; }
        public UInt16 Value04 { get; set; }
        public UInt16 Value05 { get; set; }
        public UInt16 Value06 { get; set; }
        public UInt16 Value07 { get; set; }
        public UInt16 Value08 { get; set; }
        public UInt16 Value09 { get; set; }
        public UInt16 Value10 { get; set; }
    }

    public class LocalKey
    {
        public int ProgramID { get; set; }
        public string InitLicenseKey { get; set; }
        public UInt32 KeyID { get; set; }
        public int ModuleID { get; set; }
        public KeyValue KeyValue { get; set; }
    }

    public class KeyConnection
    {
        public LocalKey LocalKey { get; set; }
    }

    public class KeyActivation
    {
        public string ActivationWebServiceURL { get; set; }
        public TActiveKeyType ActiveKeyType { get; set; }
        public KeyConnection KeyConnection { get; set; }
    }

    public class KeyDetection
    {
        public string ApplicationName { get; set; }
        public bool Active { get; set; }
        public KeyConnection KeyConnection { get; set; }
        public bool UpdateExecCount { get; set; }

        public event DetectionEventHandler OnNotRegisteredMode;
        public event DetectionEventHandler OnActivationRequired;
        public event SuccessEventHandler OnSuccess;
        public event DetectionErrorEventHandler OnDetectionError;
        public event SystemChangeEventHandler OnSystemChange;
        public event ExpirationEventHandler OnExpire;
        public event DetectionEventHandler OnLimitMode;

        /// <summary>
        /// No key device is present here, so detection always ends in not-registered mode.
        /// </summary>
        public void Start()
        {
            if (Active && OnNotRegisteredMode != null)
            {
                OnNotRegisteredMode(this, new DetectionEventArgs());
            }
        }
    }
}

namespace Ekc
{
    public class KeyCheck
    {
        public KeyCheck(UInt32 keyID, int programID, int moduleID, int reserved, string initLicenseKey, string applicationPath) { }

        /// <summary>
        /// No key device is present here, so the check always fails.
        /// </summary>
        public bool CheckKey() { return false; }

        public void DestroyLicense() { }
    }
}
