/*
 * Starts the Topshelf host only when exactly one running process is named "LandaDex". If listing
 * the processes throws, the host is started anyway.
 */
using System;
using System.Diagnostics;
using System.Linq;
using DriverControlService.Helpers;

namespace DriverControlService
{
    public class Program
    {
        static void Main()
        {
            try
            {
            if (Process.GetProcesses().Count(x => x.ProcessName.Equals("LandaDex", StringComparison.OrdinalIgnoreCase)) == 1)
            {
                ConfigureService.Configure();
            }
            }
            catch (Exception)
            {
                // Who knows how many instances might be running already - start one up?
                ConfigureService.Configure();
            }
        }
    }

   
}
