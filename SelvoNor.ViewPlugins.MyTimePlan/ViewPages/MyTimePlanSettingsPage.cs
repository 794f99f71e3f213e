/*
 * Provides a tab page for editing the MyTimePlan auth token and webservice URL. LoadData reads the
 * stored setting, or a new empty one, into the two text boxes. SaveData writes the trimmed text
 * back, saves it and notifies other views through the cache tag. The test button is enabled only
 * while both boxes hold non-blank text. It checks the URL and tries a connection with the typed
 * values without saving them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelvoNor.Controls;
using SelvoNor.Utilities.DataTypes;
using SelvoNor.ViewCore;
using SelvoNor.ViewCore.Dialogs;
using SelvoNor.ViewCore.Interfaces;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;
using SelvoNor.ViewPlugins.MyTimePlan.Api;
using SelvoNor.ViewPlugins.MyTimePlan.Properties;

namespace SelvoNor.ViewPlugins.MyTimePlan.ViewPages
{
    public partial class MyTimePlanSettingsPage : SelvoNor.Controls.ContainerControl, ITabViewV2
    {
        /// <summary>
        /// The setting last loaded; null until LoadData runs, which DataIsModified treats as
        /// unmodified.
        /// </summary>
        private MyTimePlanSetting setting;


        public MyTimePlanSettingsPage()
        {
            InitializeComponent();
            // Stays disabled until LoadData or typing fills both boxes.
            btnTestConnection.Enabled = false;
        }

        public static ITabView CreateInstance(object sender, SelvoNor.ViewCore.Controls.TabControl.Tab tab)
        {
            return new MyTimePlanSettingsPage();
        }

        /// <summary>
        /// Compares raw, untrimmed text, so adding a trailing space counts as a change even though
        /// SaveData would store the trimmed value.
        /// </summary>
        public bool DataIsModified()
        {
            return setting !=null && (setting.AuthToken != txtAuthToken.Text || 
                    setting.WebserviceUrl != txtWebservice.Text);            
        }

        public void DataUpdated(RecordIdentifier context, object internalContext)
        {
        }

        public void GetAuditDescriptors(List<SelvoNor.ViewCore.AuditDescriptor> contexts)
        {
        }

        public void InitializeView(RecordIdentifier context, object internalContext)
        {
        }

        public void LoadData(bool isRevert, RecordIdentifier context, object internalContext)
        {
            // Falls back to a new setting so the boxes and a later save have an object to work
            // with.
            setting = PluginProviders.MyTimePlanSettingData.Get(PluginEntry.DataModel);
            if (setting == null)
            {
                setting = new MyTimePlanSetting();
            }

            txtAuthToken.Text = setting.AuthToken;
            txtWebservice.Text = setting.WebserviceUrl;
            // Called explicitly because assigning text that equals the current text raises no
            // TextChanged.
            EnableTestConnectionButton();
        }

        public void OnClose()
        {
        }

        public void OnDataChanged(SelvoNor.ViewCore.Enums.DataEntityChangeType changeHint, string objectName, RecordIdentifier changeIdentifier, object param)
        {
        }

        public bool SaveData()
        {
            // Requires LoadData to have run; setting would otherwise be null here.
            setting.AuthToken = txtAuthToken.Text.Trim();
            setting.WebserviceUrl = txtWebservice.Text.Trim();

            PluginProviders.MyTimePlanSettingData.Save(PluginEntry.DataModel, setting);

            // Sends the Edit change type with MyTimePlanConstants.CacheTag so views tracking that
            // tag can refresh.
            PluginEntry.Framework.ViewController.NotifyDataChanged(this, SelvoNor.ViewCore.Enums.DataEntityChangeType.Edit,MyTimePlanConstants.CacheTag);

            return true;

        }

        public void SaveUserInterface()
        {
        }

        private void btnTestConnection_Click(object sender, EventArgs e)
        {
            string url = txtWebservice.Text.Trim();
            // Only absolute, well-formed URIs pass; a value without a scheme, such as
            // "server/api", is rejected before any connection attempt.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            { 
                MessageDialog.Show(Resources.InvalidWebserviceUrl);
                return;
            }

            // Builds a separate setting from the current text, so unsaved edits are tested without
            // touching the loaded one.
            MyTimePlanSetting settings = new MyTimePlanSetting();
            settings.AuthToken = txtAuthToken.Text.Trim();
            settings.WebserviceUrl = txtWebservice.Text.Trim();
            IMyTimePlanManager manager = new MyTimePlanManager(PluginEntry.DataModel);
            WebserviceStatus result = manager.TestConnection(settings);
            // Success and Unauthorized get their own messages; every other status reports that the
            // server could not be reached.
            switch (result)
            {
                case WebserviceStatus.Success:
                    MessageDialog.Show(Resources.ConnectionToMyTimePlanWorked);
                    break;

                case WebserviceStatus.Unauthorized:
                    MessageDialog.Show(Resources.ConnectionToMyTimePlanDenied);
                    break;

                default:
                    MessageDialog.Show(Resources.CouldNotConnectToMyTimePlanServer);
                    break;
            }      
        }


        private void EnableTestConnectionButton()
        {
            // Both boxes must contain non-whitespace text; a token made only of spaces keeps the
            // button disabled.
            btnTestConnection.Enabled = !string.IsNullOrWhiteSpace(txtAuthToken.Text.Trim()) && !string.IsNullOrWhiteSpace(txtWebservice.Text.Trim());
        }

        /// <summary>
        /// Wired by the designer to both text boxes.
        /// </summary>
        private void Input_TextChanged(object sender, EventArgs e)
        {
            EnableTestConnectionButton();   
        }
    }
}
