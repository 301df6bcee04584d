using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace GaldeRex
{
    class BelvevikDeviceSorter : IComparer
    {
        public int Compare(Object x, Object y)
        {
            ListViewItem itemX = (System.Windows.Forms.ListViewItem)x;
            ListViewItem itemY = (System.Windows.Forms.ListViewItem)y;
            if ((itemX.Tag == null) || (itemY.Tag == null))
            {
                return 0;
            }
            BelvevikDevice deviceX = (BelvevikDevice)itemX.Tag;
            BelvevikDevice deviceY = (BelvevikDevice)itemY.Tag;

            int cmpResult = string.Compare(deviceX.getProductName(), deviceY.getProductName());
            if (cmpResult == 0)
            {
                cmpResult = string.Compare(deviceX.getModuleName(), deviceY.getModuleName());
                if (cmpResult == 0)
                {
                    cmpResult = string.Compare(deviceX.getSerialNumber(), deviceY.getSerialNumber());
                }
            }
            return cmpResult;
        }
    }

    public class CBelvevikDiscoveryDialog : IBelvevikDiscoveryDialog
    {
        public string showPDSSelectionDialog(string selectedIP)
        {
            BelvevikDiscoveryForm discoveryForm = new BelvevikDiscoveryForm();
            return discoveryForm.showAsSelectionDialog(selectedIP);
        }

        public string showPDSDefaultSelectedDialog(string selectedIP)
        {
            BelvevikDiscoveryForm discoveryForm = new BelvevikDiscoveryForm();
            return discoveryForm.showAsDefaultSelectedDialog(selectedIP);
        }

        public string showPDSDefaultSelectedDialog(string selectedIP, out string mainIP)
        {
            BelvevikDiscoveryForm discoveryForm = new BelvevikDiscoveryForm();
            return discoveryForm.showAsDefaultSelectedDialog(selectedIP, out mainIP);
        }

        public void preload()
        {
            BelvevikDiscoveryForm discoveryForm = new BelvevikDiscoveryForm();
            discoveryForm.preload();
        }
    }
}
