/*
 * Keeps at most one DropWorker alive according to the platform's shared settings object. The
 * constructor hooks that object's change callback to CheckWorker and runs it once, so switching
 * Listening or changing Port starts, stops or restarts the worker. Worker status messages are
 * relayed through OnWorkerStatusChanged. While no worker exists, the public properties, Scan and
 * CanNetDrop give inactive answers.
 */
using LanraVia.Db;
using LanraVia.Diagnose;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanraVia.NetDrop
{
    public class DropManager
    {
        private DropWorker _worker;
        private IDiagnose _diagnose;
        private IWorkerPlatform _workerPlatform;

        public event StatusChangedDelegate OnWorkerStatusChanged;

        public DropManager(IWorkerPlatform workerplatform, IDiagnose diagnose=null)
        {
            _diagnose = diagnose ?? new ConsoleDiagnose();

            _workerPlatform = workerplatform;
            // This assigns rather than subscribes, so it replaces any callback already on the
            // settings object and this manager alone is told of its changes.
            _workerPlatform.SettingsInstance.ValueChangedAction = () => { CheckWorker(); };

            // The callback fires only on later changes, so this first call is needed; if Listening
            // is already true, the worker starts here.
            CheckWorker();
        }

        public Object SettingsControl => _workerPlatform.SettingsControl();

        public string WorkerStatus => _worker?.Status ?? AppResources.NetdropNotActiveMessage;

        public bool WorkerActive => _worker != null;

        /// <summary>
        /// Without a worker, each read returns a new empty list.
        /// </summary>
        public List<IExternalDataProvider> AvailableDevices => _worker?.Devices ?? new List<IExternalDataProvider>();

        /// <summary>
        /// Returns the worker's broadcast result. With no worker, it logs an info event and returns
        /// false without sending anything.
        /// </summary>
        public async Task<bool> Scan(EnumsConsts.eDatatypes datatype)
        {
            if (_worker != null)
            {
                return await _worker.SendBroadcast(datatype);
            }

            _diagnose.AddEvent(ConstsEvents.NetdropModuleName, EventType.Info, AppResources.NetdropCantscan);
            return false;
        }

        private void MakeSureItIsOn()
        {
            // Setting Listening to true fires the settings callback, and that callback runs
            // CheckWorker, which creates the worker. Nothing happens if a worker exists or
            // Listening is already on.
            if (_worker == null && _workerPlatform.SettingsInstance.Listening == false)
                _workerPlatform.SettingsInstance.Listening = true;
        }

        public void CheckStillSameIP()
        {
            _worker?.UpdateIfIpHasChanged();
        }

        private void CheckWorker()
        {
            // Listening on with no worker starts one; listening off with a worker stops it; a port
            // change while listening restarts the worker on the new port; any other case only logs.
            if (_worker == null && _workerPlatform.SettingsInstance.Listening)
            {
                _worker = new DropWorker(_workerPlatform.SettingsInstance, _workerPlatform, _diagnose);
                _worker.OnStatusChanged += _worker_OnStatusChanged;
            }
            else if (_worker != null && _workerPlatform.SettingsInstance.Listening == false)
            {
                _worker.OnStatusChanged -= _worker_OnStatusChanged;
                _worker.Dispose();
                _worker = null;

                // The worker's handler was detached above, so the manager raises the Stopped
                // status itself.
                OnWorkerStatusChanged?.Invoke(AppResources.Stopped);
            }
            else if (_worker != null)
            {
                // The restart reuses the same worker instance, which was built with the shared
                // settings object.
                _worker.Stop();
                _worker.Start();
            }
            else
                _diagnose.AddEvent(ConstsEvents.NetdropModuleName, EventType.Info, AppResources.NetdropNotActiveMessage + " " + _workerPlatform.SettingsInstance.Listening);
        }

        private void _worker_OnStatusChanged(string status)
        {
            OnWorkerStatusChanged?.Invoke(status);
        }

        /// <summary>
        /// False while no worker exists. Otherwise true when the selection can be exported and sent
        /// or its datatype is Database; for example, a Database selection passes even with
        /// CanExportSend false.
        /// </summary>
        public bool CanNetDrop(Selection select)
        {
            if (_worker == null)
                return false;

            if (select.CanExportSend || select.Datatype == EnumsConsts.eDatatypes.Database)
                return true;

            return false;
        }
    }
}
