using System.Drawing;
using PrivaZo.ControllerTools.Common.Parameters;
using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.LiveData;
using PrivaZo.ControllerTools.DataLogging;


namespace PrivaZo.ControllerTools.Common.Configuration
{
    /// <summary>
    /// Interface providing configuration details
    /// </summary>
    public interface IApplicationConfigurationService
    {
        /// <summary>
        /// Initialize
        /// </summary>
        /// <returns></returns>
        bool Initialize();

        /// <summary>
        /// Load Configuration
        /// </summary>
        /// <returns></returns>
        bool LoadConfiguration(params object[] arguments);

        /// <summary>
        /// Get Configuration Description
        /// </summary>
        /// <returns></returns>
        string GetConfigurationDescription();

        /// <summary>
        /// Get Taskbar Icon Name
        /// </summary>
        /// <returns></returns>
        string GetTaskbarIconName();

        /// <summary>
        /// Get Taskbar Icon
        /// </summary>
        /// <returns></returns>
        Icon GetTaskbarIcon();

        /// <summary>
        /// Get window title
        /// </summary>
        /// <returns></returns>
        string GetWindowTitle();

        
        /// <summary>
        /// Get Parameters List
        /// </summary>
        /// <returns></returns>
        IEnumerable<ControllerParameterDescriptor> GetParametersList();

        /// <summary>
        /// Get Catagory Names
        /// </summary>
        /// <returns></returns>
        IEnumerable<ParameterCategory> GetParameterCategoriesList();

        /// <summary>
        /// Get Data Pages List
        /// </summary>
        /// <returns></returns>
        IEnumerable<DataPage> GetDataPagesList();

        /// <summary>
        /// Get Data Logging List
        /// </summary>
        /// <returns></returns>
        IEnumerable<DataLoggingId> GetDataLoggingList();

        /// <summary>
        /// Get if parameters are enabled
        /// </summary>
        /// <returns></returns>
        bool GetEnableParameters();

        /// <summary>
        /// Get if reprogramming is enabled
        /// </summary>
        /// <returns></returns>
        bool GetEnableReprogramming();

        /// <summary>
        /// Get if messages are enabled
        /// </summary>
        /// <returns></returns>
        bool GetEnableMessages();

        /// <summary>
        /// Get if dateTime is enabled
        /// </summary>
        /// <returns></returns>
        bool GetEnableDateTime();

        /// <summary>
        /// Get if live data is enabled
        /// </summary>
        /// <returns></returns>
        bool GetEnableLiveData();

        /// <summary>
        /// Get if files are enabled
        /// </summary>
        /// <returns></returns>
        bool GetEnableFiles();

        /// <summary>
        /// Get if data logging is enabled
        /// </summary>
        /// <returns></returns>
        bool GetEnableDataLogging();

        /// <summary>
        /// Get if is allowed to change configuration
        /// </summary>
        /// <returns></returns>
        bool GetEnableChangeConfiguration();

        /// <summary>
        /// Returns the configuration object as a whole, while the other getters each expose one
        /// part of it. The interface fixes no call order, so implementations decide what this
        /// returns before LoadConfiguration has succeeded. The members return bool, Icon, Image and
        /// collections without declaring what they give when nothing is loaded, so callers should
        /// not assume an empty list rather than null.
        /// </summary>
        ApplicationConfiguration GetConfiguration();

        /// <summary>
        /// Get the logo assigned in the configuration.
        /// </summary>
        /// <returns></returns>
        System.Drawing.Image GetLogo();
    }
}
