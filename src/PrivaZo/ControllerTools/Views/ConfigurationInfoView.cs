using System;
using System.Globalization;
using PrivaZo.ControllerTools.Presenters;
using WinFormsMvp;

namespace PrivaZo.ControllerTools.Views
{
    /// <summary>
    /// Help > About: the loaded configuration's name, id, version and date, and the application
    /// version.
    /// </summary>
    [PresenterBinding(typeof(ConfigurationInfoPresenter))]
    public partial class ConfigurationInfoView : ConfigurationViewSlice, IConfigurationInfoView
    {
        public ConfigurationInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the model into the labels; a value the configuration omits is shown empty.
        /// </summary>
        public void UpdateView()
        {
            nameValueLabel.Text = Model.Name ?? string.Empty;
            idValueLabel.Text = Model.Id.HasValue ? Model.Id.Value.ToString("B", CultureInfo.InvariantCulture) : string.Empty;
            versionValueLabel.Text = Model.Version ?? string.Empty;
            dateValueLabel.Text = Model.Date.HasValue ? Model.Date.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            applicationVersionValueLabel.Text = Model.ApplicationVersion ?? string.Empty;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
