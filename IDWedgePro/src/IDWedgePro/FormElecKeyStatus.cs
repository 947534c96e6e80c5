/*
 * Checks the license when the form loads and closes it at once, reporting success through
 * DialogResult. InitializeEkcComp builds the Ekc key description, links it to the detection and
 * activation components, subscribes handlers and starts detection. Every detection handler except
 * OnSuccess sets InTrialMode. ElecKeyStatus_Load and DestroyKey then run a separate KeyCheck and
 * treat the license as valid only if that check passes and InTrialMode is still false. DestroyKey
 * repeats the same steps and also destroys the license.
 */
using Ekc;
using Ekc.Comp;
using System;
using System.Windows.Forms;

namespace IDWedgePro
{
    public partial class FormElecKeyStatus : Form
    {  
        /// <summary>
        /// Each call to InitializeEkcComp replaces these three components with new instances.
        /// </summary>
        private KeyConnection keyConnection1;
        private KeyDetection keyDetection1;
        private KeyActivation keyActivation1;
        /// <summary>
        /// Both values are overwritten with the indexed and returned values from a successful
        /// detection.
        /// </summary>
        UInt16 indValue = 1234;     // Initial new value as an example
        UInt16 retValue =5678;
        /// <summary>
        /// Static, so it is shared by all instances and stays 0 until some instance's success
        /// handler runs.
        /// </summary>
        public static UInt32 UserID = 0;
        public bool ActivateQLM= false; 
        private String InitLicenseKey = "YOUR-INIT-LICENSE-KEY";
        private int programID = 3; 
        private String applicationName = "IDWedgePro";
        /// <summary>
        /// Starts false for each instance, and the handlers only ever set it to true. Nothing here
        /// resets it, so after one non-success event the checks in Load and DestroyKey fail for the
        /// rest of that instance's life.
        /// </summary>
        public bool InTrialMode = false;  // Needs to be a global Variable

        public FormElecKeyStatus()
        {
            InitializeComponent();  
        }

        /// <summary>
        /// The handlers are attached before Start is called, so events raised by detection reach
        /// them and can set InTrialMode before the callers read it.
        /// </summary>
        private void InitializeEkcComp()
        {
            LocalKey keyLocal = new LocalKey();
            KeyValue keyValue = new KeyValue();

            keyConnection1 = new KeyConnection();
            keyDetection1 = new KeyDetection();
            keyActivation1 = new KeyActivation();

            keyDetection1.ApplicationName = applicationName;
            keyLocal.ProgramID = programID;
            keyLocal.InitLicenseKey = InitLicenseKey;
            // The same literal is passed to KeyCheck in ElecKeyStatus_Load and DestroyKey, and the
            // three copies are identical here.
            keyLocal.KeyID = 1661483965;
            keyLocal.ModuleID = 0;  // No Modules are being used.
            // setup key value
            keyValue.KeyValueCode = "";
            // The key value is disabled, and every key and value slot below is zero.
            keyValue.KeyValueIndex = 0;
            keyValue.Enabled = false;
            keyValue.Key01 = 0;
            keyValue.Key02 = 0;
            keyValue.Key03 = 0;
            keyValue.Key04 = 0;
            keyValue.Key05 = 0;
            keyValue.Key06 = 0;
            keyValue.Key07 = 0;
            keyValue.Key08 = 0;
            keyValue.Key09 = 0;
            keyValue.Key10 = 0;
            keyValue.Value01 = 0;
            keyValue.Value02 = 0;
            keyValue.Value03 = 0;
            keyValue.Value04 = 0;
            keyValue.Value05 = 0;
            keyValue.Value06 = 0;
            keyValue.Value07 = 0;
            keyValue.Value08 = 0;
            keyValue.Value09 = 0;
            keyValue.Value10 = 0;

            keyLocal.KeyValue = keyValue;
            
            // assign keyLocal to the keyConnection object.
            keyConnection1.LocalKey = keyLocal;
            
            keyDetection1.Active = true;
            keyDetection1.KeyConnection = keyConnection1;
            keyDetection1.UpdateExecCount = true;

            // Implement detection events' handlers.
            keyDetection1.OnNotRegisteredMode += new Ekc.Comp.DetectionEventHandler(keyDetection1_OnNotRegisteredMode);
            keyDetection1.OnActivationRequired += new Ekc.Comp.DetectionEventHandler(keyDetection1_OnActivationRequired);
            keyDetection1.OnSuccess += new Ekc.Comp.SuccessEventHandler(keyDetection1_OnSuccess);
            keyDetection1.OnDetectionError += new Ekc.Comp.DetectionErrorEventHandler(keyDetection1_OnDetectionError);
            // to detect if system is changed
            keyDetection1.OnSystemChange += new Ekc.Comp.SystemChangeEventHandler(keyDetection1_OnSystemChange);
            keyDetection1.OnExpire += new Ekc.Comp.ExpirationEventHandler(keyDetection1_OnExpire);
            // Limit mode reuses the not-registered handler, so it also sets InTrialMode.
            keyDetection1.OnLimitMode += new Ekc.Comp.DetectionEventHandler(keyDetection1_OnNotRegisteredMode);

            // setup activation component
            keyActivation1.ActivationWebServiceURL = "http://activation.example/service.asmx";
            // Starts as the normal key type, and the success handler replaces it with the type
            // that detection reports.
            keyActivation1.ActiveKeyType = TActiveKeyType.akNormal;
            keyActivation1.KeyConnection = keyConnection1;

            // Start detection
            keyDetection1.Start();
        }

        #region detection event handlers

        private void keyDetection1_OnActivationRequired(object sender, Ekc.Comp.DetectionEventArgs e)
        {
            InTrialMode = true;          
        }

        private void keyDetection1_OnBackgroundError(object sender, Ekc.Comp.BackgroundErrorEventArgs e)
        {
            InTrialMode = true;
        }

        private void keyDetection1_OnDetectionError(object sender, Ekc.Comp.DetectionErrorEventArgs e)
        {
            InTrialMode = true;
        }

        private void keyDetection1_OnEvaluationReminder(object sender, Ekc.Comp.BackgroundEventArgs e)
        {
            InTrialMode = true;
        }

        private void keyDetection1_OnExpire(object sender, Ekc.Comp.ExpirationEventArgs e)
        {
            InTrialMode = true;
        }

        private void keyDetection1_OnNotRegisteredMode(object sender, Ekc.Comp.DetectionEventArgs e)
        {
            InTrialMode = true;
        }

        private void keyDetection1_OnSuccess(object sender, Ekc.Comp.SuccessEventArgs e)
        {
            indValue = e.IndexedValue;
            retValue = e.ReturnedValue;
            keyActivation1.ActiveKeyType = e.ActiveKeyType;
            UserID = e.KeyProperties.UserID;

            // Receives the licensed modules as a bitmask, which IsModuleEnabled can test bit by
            // bit.
            EnableModules_Features(e.KeyProperties.Modules);

        } // keyDetection1_OnSuccess

        private void keyDetection1_OnSystemChange(object sender, Ekc.Comp.SystemChangeEventArgs e)
        {
            InTrialMode = true;
        }

        #endregion

        #region private methods

        private void EnableModules_Features(UInt32 licensedModules)
        {
        } // EnableModules_Features

        // just an example function
        private bool IsModuleEnabled(UInt32 licensedModules, int nModuleID)
        {
            // Module IDs are 1-based and map to bit (ID - 1). For ID 3 the mask is 1 << 2 = 4, so
            // licensedModules 5 (binary 101) & 4 = 4 > 0 returns true, while licensedModules 3
            // (binary 011) & 4 = 0 returns false.
            if ((licensedModules & (1 << (nModuleID - 1))) > 0)
                return true;
            else
                return false;
        }

        #endregion

        private void ElecKeyStatus_Load(object sender, EventArgs e)
        {
            InitializeEkcComp();   // Always Needed to get True Status  
            // This KeyCheck is a second check, separate from the component events. Both it and the
            // InTrialMode flag must agree before success is reported.
            KeyCheck myKeyCheck = new KeyCheck(1661483965, programID, 0, 0, InitLicenseKey, Application.ExecutablePath);
            if (myKeyCheck.CheckKey())
            {
                if (InTrialMode == false)  //  successful retrieval of license
                {
                  // successful detection
                 
                    DialogResult = DialogResult.Yes;
                    this.Close();
                    return;
                }
            }
            // Reached when CheckKey fails or InTrialMode is true. DialogResult is left unset, so a
            // caller using ShowDialog gets Cancel rather than Yes.
            this.Close();
        }
        /// <summary>
        /// Runs the same check as ElecKeyStatus_Load, and on success calls DestroyLicense before
        /// reporting Yes. Calling it on an instance that has already loaded creates fresh
        /// components and starts detection again.
        /// </summary>
        public void DestroyKey()
        {
            
            InitializeEkcComp();   // Always Needed to get True Status  
            KeyCheck myKeyCheck = new KeyCheck(1661483965, programID, 0, 0, InitLicenseKey, Application.ExecutablePath);
            if (myKeyCheck.CheckKey())
            {
                if (InTrialMode == false)  //  successful retrieval of license
                {
                    // successful detection
                    myKeyCheck.DestroyLicense();
                    DialogResult = DialogResult.Yes;
                    this.Close();
                    return;
                }
            }
            this.Close();
        }

        /// <summary>
        /// The designer also gives this button DialogResult Yes, so closing through it always
        /// reports Yes, whatever the license state.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
            this.Close();
        }
    }
}
