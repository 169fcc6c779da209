/*
 * Starts the service host only when one process named LandaDex is running.
 */
using Topshelf;
using DriverControlService;
using System;
using System.Linq;
using System.Diagnostics;
using DalviDex;
using DriverControlService.Helpers;


namespace DriverControlService;
public class Program
{
    private static void Main()
    {
        try
        {
            //check if already service running
            if (Process.GetProcesses().Count(x => x.ProcessName.Equals("LandaDex", StringComparison.OrdinalIgnoreCase)) == 1)
            {
                ConfigureService.Configure();
            }
        }
        catch (Exception)
        {
            // If the process check throws, the host is started anyway.
            ConfigureService.Configure();
        }              
    }
}
