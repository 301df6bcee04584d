/*
 * Preloads the discovery dialog, asks it for a selection with a default address, and exits with 0
 * only when both returned addresses match the expected values.
 */
using System;
using GaldeRex;

class Tests
{
    static int Main()
    {
        IBelvevikDiscoveryDialog dialog = new CBelvevikDiscoveryDialog();
        dialog.preload();
        string mainIP;
        string ip = dialog.showPDSDefaultSelectedDialog("127.0.0.3", out mainIP);
        Console.WriteLine(ip + " " + mainIP);
        return ip == "127.0.0.3" && mainIP == "127.0.0.2" ? 0 : 1;
    }
}
