using System;
using System.Windows.Forms;
using Steamworks;

namespace PelleZo.Forms
{
    // START OF THE PROGRAM
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // CONNECT TO STEAM BEFORE ANY WORKSHOP CALL
            SteamClient.Init(252490);

            Application.Run(new FormWorkshop());

            SteamClient.Shutdown();
        }
    }
}
