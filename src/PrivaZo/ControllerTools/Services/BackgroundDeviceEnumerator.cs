/*
 * Connects an execution model to device enumeration. The constructor hands DoEnumeration to the
 * model as its Target, so each tick of that model tries to claim the device-polling operation;
 * when the claim succeeds, it posts a status bar message and starts enumeration.
 */
using PrivaZo.ControllerTools.Common;
using PrivaZo.ControllerTools.Communication;
using PrivaZo.ControllerTools.Presenters;
using WinFormsMvp.Binder;

namespace PrivaZo.ControllerTools.Services
{
    public class BackgroundDeviceEnumerator
    {
        private readonly IDeviceEnumeratorService _enumeratorService;
        private readonly IDeviceRepository _deviceRepository;
        public BackgroundDeviceEnumerator(IDeviceEnumeratorService enumeratorService, IDeviceRepository deviceRepository, IExecutionModel executionModel)
        {
            executionModel.Target = DoEnumeration;
            _enumeratorService = enumeratorService;
            _deviceRepository = deviceRepository;
        }

        private bool DoEnumeration()
        {
            // When SetOperation returns false, this tick is skipped and enumeration is not
            // started.
            if (CurrentOperation.SetOperation(ToolsOperations.DevicePolling))
            {
                PresenterBinder.MessageBus.Send(
                    new MainViewPresenter.UpdateStatusBarMessage(this,
                        "Starting device polling"), MessageTokens.UpdateStatusBar);
                _enumeratorService.StartEnumeration();
            }

            return true;
        }
    }
}
