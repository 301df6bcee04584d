/*
 * Finds devices on the local network by sending a one-byte UDP broadcast to port 30303 and
 * collecting semicolon-separated replies, then lets the user pick one from a modal list. The
 * dialog facade builds a new form for each call, but the form's device list is static, so once any
 * call has filled it, later dialogs reuse it without broadcasting again. The chosen device's IP is
 * returned, or the caller's IP when nothing is chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GaldeRex
{
    class BelvevikDeviceSorter : IComparer
    {
        public int Compare(Object x, Object y)
        {
            ListViewItem itemX = (ListViewItem)x;
            ListViewItem itemY = (ListViewItem)y;
            // Rows without a device in Tag compare as equal to every row.
            if ((itemX.Tag == null) || (itemY.Tag == null))
            {
                return 0;
            }
            BelvevikDevice deviceX = (BelvevikDevice)itemX.Tag;
            BelvevikDevice deviceY = (BelvevikDevice)itemY.Tag;

            // Rows are ordered by product name, then module name, then serial number.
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

    public interface IBelvevikDiscoveryDialog
    {
        string showPDSSelectionDialog(string selectedIP);
        string showPDSDefaultSelectedDialog(string selectedIP);
        string showPDSDefaultSelectedDialog(string selectedIP, out string mainIP);
        void preload();
    }

    class BelvevikDevice
    {
        string[] fields;
        /// <summary>
        /// The four extra semicolons guarantee at least five fields, so every getter is in range;
        /// for example "Pump;A1" becomes "Pump;A1;;;;", which splits into six parts, and the IP
        /// reads as empty.
        /// </summary>
        public BelvevikDevice(string reply) { fields = (reply + ";;;;").Split(';'); }
        public string getProductName() { return fields[0]; }
        public string getModuleName() { return fields[1]; }
        public string getSerialNumber() { return fields[2]; }
        public string getIP() { return fields[3]; }
        public string getMainIP() { return fields[4]; }
    }

    class BelvevikDiscoveryForm : Form
    {
        /// <summary>
        /// Static, so every form instance shares the result of the last preload.
        /// </summary>
        static List<BelvevikDevice> devices;
        ListView deviceList = new ListView { Dock = DockStyle.Fill, ListViewItemSorter = new BelvevikDeviceSorter() };

        public void preload()
        {
            devices = new List<BelvevikDevice>();
            UdpClient client = new UdpClient { EnableBroadcast = true };
            // The environment variable can redirect the probe to a specific address; otherwise it
            // goes to the limited broadcast address.
            client.Send(new byte[1], 1, Environment.GetEnvironmentVariable("BELVEVIK_DISCOVERY_IP") ?? "255.255.255.255", 30303);
            IPEndPoint sender = null;
            // Each Poll waits up to one second (1,000,000 microseconds), so collection stops after
            // the first second with no reply.
            while (client.Client.Poll(1000000, SelectMode.SelectRead))
            {
                devices.Add(new BelvevikDevice(Encoding.UTF8.GetString(client.Receive(ref sender))));
            }
            client.Close();
        }

        public string showAsDefaultSelectedDialog(string selectedIP, out string mainIP)
        {
            if (devices == null)
            {
                preload();
            }
            // If a discovered device already has the requested IP, it is returned without showing
            // the list; a null IP never matches because the fields are never null.
            BelvevikDevice selected = devices.Find(device => device.getIP() == selectedIP);
            if (selected == null)
            {
                devices.ForEach(device => deviceList.Items.Add(device.getProductName() + " " + device.getModuleName() + " " + device.getSerialNumber()).Tag = device);
                // Activating a row records its device and closes the form; closing the form any
                // other way leaves selected null.
                deviceList.ItemActivate += (s, e) => { selected = (BelvevikDevice)deviceList.SelectedItems[0].Tag; Close(); };
                Controls.Add(deviceList);
                ShowDialog();
            }
            mainIP = selected?.getMainIP();
            // With no selection, mainIP is null and the caller's IP is returned unchanged.
            return selected?.getIP() ?? selectedIP;
        }

        public string showAsDefaultSelectedDialog(string selectedIP)
        {
            return showAsDefaultSelectedDialog(selectedIP, out _);
        }

        public string showAsSelectionDialog(string selectedIP)
        {
            // Passing null forces the list to show, and a cancelled dialog falls back to the given
            // IP.
            return showAsDefaultSelectedDialog(null) ?? selectedIP;
        }
    }
}
