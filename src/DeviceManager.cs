/*
 * Tracks attached devices and gives each one a display name for the create window. DeviceManager
 * starts an RzDeviceManager whose DeviceChange events add and remove raw devices in activeDevices.
 * The first read of ConnectedRzDevices wraps the devices present at that moment in Device objects
 * and caches them, and GetConnectedDeviceNames turns that cached list into unselected
 * AIOCreationInfo entries. Attach or detach events after that first read change activeDevices but
 * not the cached list.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtelin.Emily.Common;
using Ixtelin.GamerAIOGenerator.Utilities;
using Ixtelin.GamerAIOUI;
using Ixtelin.GamerAIOUI.Common;
using Ixtelin.GamerAIOUI.Utilities;
using Ixtelin.Storage;
using System;

namespace Ixtelin.GamerAIOGenerator
{
    class Device
    {
        /// <summary>
        /// Plugin product data is loaded again for every Device created.
        /// </summary>
        private PluginInfo ProductList = PluginInfo.Load();

        /// <summary>
        /// Stays null when no naming rule matches or when RefreshData throws.
        /// </summary>
        private string _Name;
        public uint EditionPid
        {
            get
            {
                return this.rzDevice.EditionPID;
            }
        }
        public string Name
        {
            get
            {
                return this._Name;
            }
        }

        public RzDevice rzDevice;
        public Device(RzDevice parent)
        {
            this.rzDevice = parent;
        }

        /// <summary>
        /// Refreshes the raw device first, then names it. Two fixed PIDs are checked before the
        /// plugin list and return early. Any exception is logged, leaving the previous name in
        /// place.
        /// </summary>
        public void RefreshData()
        {
            try
            {
                this.rzDevice.RefreshData();

                if (this.rzDevice.PID == 278u)
                {
                    this._Name = "Ixtelin Blade Pro";
                    return;
                }
                if (this.rzDevice.PID == 285u)
                {
                    this._Name = "Ixtelin Blade";
                    return;
                }

                // The loop never breaks, so when several plugin entries share a PID the last match
                // decides the name. Among editions, the last one with a matching id wins.
                foreach (PluginDevice item in ProductList.PluginDevices)
                {
                    if (item.PID == this.rzDevice.PID)
                    {
                        // A device with Edition 0, or a product with no editions, takes the
                        // product name. A nonzero edition with no matching id leaves the name
                        // unchanged. Example: Edition 3 with edition ids 1 and 3 takes the
                        // MenuName of id 3.
                        if ((this.rzDevice.Edition != 0) && (item.Editions != null))
                        {
                            foreach (Edition edition in item.Editions)
                            {
                                if (edition.Id == this.rzDevice.Edition)
                                {
                                    this._Name = edition.MenuName;
                                }
                            }
                        }
                        else
                        {
                            this._Name = item.Name;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }

    class DeviceManager: RzSingleton<DeviceManager>
    {
        private RzDeviceManager rzDeviceManager;
        /// <summary>
        /// Raw devices, filled only by OnRzDeviceChange and cleared by Stop.
        /// </summary>
        private List<Emily.Common.RzDevice> activeDevices = new List<Emily.Common.RzDevice>();

        /// <summary>
        /// Null until the first read of ConnectedRzDevices, and never rebuilt after that.
        /// </summary>
        private List<Device> _ConnectedRzDevices;
        public List<Device> ConnectedRzDevices
        {
            // Restarts enumeration if the manager was stopped, then builds the cached list once
            // from activeDevices.
            get {
                if (this.rzDeviceManager == null)
                {
                    this.Start();
                }
                if (this._ConnectedRzDevices == null)
                {
                    RzLog.Instance.Debug("[{0}] - {1} : Start filling connected devices.", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                    this._ConnectedRzDevices = new List<Device>();
                    foreach (var item in this.activeDevices)
                    {
                        var device = new Device(item);
                        device.RefreshData();
                        this._ConnectedRzDevices.Add(device);
                        RzLog.Instance.Debug("[{0}] - {1} : Add connected devices: {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, device.Name);
                    }
                    RzLog.Instance.Debug("[{0}] - {1} : End filling connected devices.", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                }
                return this._ConnectedRzDevices;
            }
        }
        
        private DeviceManager()
        {
            this.Start();
        }

        /// <summary>
        /// Calls Stop first, which disposes any old manager and clears activeDevices. The handler
        /// is attached before Enumerate because activeDevices is filled only through
        /// OnRzDeviceChange. Failures are logged, not thrown.
        /// </summary>
        public void Start()
        {
            try
            {
                this.Stop();

                if (this.rzDeviceManager == null)
                {
                    this.rzDeviceManager = new RzDeviceManager();
                    this.rzDeviceManager.DeviceChange += OnRzDeviceChange;
                }
                this.rzDeviceManager.Enumerate();

                RzLog.Instance.Debug("[{0}] - {1} : IxtelinDeviceManager start & enumerate", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
            }
            catch (System.Exception ex)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Detaches the handler before disposing the manager, and does nothing if no manager is
        /// running.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (this.rzDeviceManager != null)
                {
                    this.rzDeviceManager.DeviceChange -= OnRzDeviceChange;
                    this.rzDeviceManager.Dispose();
                    this.rzDeviceManager = null;
                    this.activeDevices.Clear();

                    RzLog.Instance.Debug("[{0}] - {1} : IxtelinDeviceManager stop", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (System.Exception ex)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// An attach adds the device with no duplicate check, so a repeated attach lists it twice.
        /// A detach removes one occurrence if present. Other change types are ignored.
        /// </summary>
        private void OnRzDeviceChange(object sender, DeviceChangeEventArgs e)
        {
            try
            {
                RzLog.Instance.Debug("[{0}] - {1} : IxtelinDevice::{2}, VID={3}, PID={4}, HNDL={5}", 
                        MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name,
                        e.ChangeType, 
                        e.Device.VID, 
                        e.Device.PID, 
                        e.Device.Handle);

                switch (e.ChangeType)
                {
                    case DeviceChangeType.DeviceAttached:
                        {
                            this.activeDevices.Add(e.Device);
                        }
                        break;

                    case DeviceChangeType.DeviceDetached:
                        {
                            if (this.activeDevices.Contains(e.Device))
                            {
                                this.activeDevices.Remove(e.Device);
                            }
                        }
                        break;
                }

            }
            catch (System.Exception ex)
            {
                RzLog.Instance.Debug("[{0}] - {1} : {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Every entry starts unselected; the user's choice comes back later in
        /// CreateInstallerEventArgs.
        /// </summary>
        public List<AIOCreationInfo> GetConnectedDeviceNames()
        {
            var infoList = new List<AIOCreationInfo>();
            foreach (var item in this.ConnectedRzDevices)
            {
                AIOCreationInfo i = new AIOCreationInfo();
                i.EditionPID = item.EditionPid;
                i.bSelected = false;
                i.DeviceName = item.Name;
                infoList.Add(i);
            }
            return infoList;
        }
    }
}
