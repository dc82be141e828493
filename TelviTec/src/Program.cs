/*
 * Prepares the local machine for remote management through a fixed sequence in Main. It starts
 * four services if they are stopped, sets registry policies through RegMgr, and switches the first
 * connection profile to private. It then enables six named inbound firewall rules and hands off to
 * RemotingConfigurator. Each PowerShell helper opens its own runspace, runs one script and
 * disposes the runspace in finally, so calls share no state apart from the console color. Failures
 * are printed and the run moves on to the next step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Principal;
using System.ServiceProcess;

namespace TelviTec
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Begin check configuration....");
            // A service name that does not exist throws when Status is read; the catch below
            // prints the message and the loop moves to the next name.
            string[] servicenames = { "winmgmt", "WinRM", "LanmanServer", "RasAuto" };
            // Each label is padded to 50 characters so the results line up. On Windows, where
            // NewLine is two characters, "\r\nChecking WinRM" is 16 long, so 34 spaces follow it.
            // A label longer than 50 would make Substring throw.
            int maxLen = 50;
            string spacePad = "";
            for (int i = 0; i < maxLen; i++) { spacePad += " "; }
            foreach (string servicename in servicenames)
            {
                string info = Environment.NewLine + "Checking " + servicename;
                Console.Write(info);
                try
                {
                    ServiceController sc = new ServiceController(servicename);
                    // Only a stopped service is started, and Running is printed once it runs. Paused
                    // or pending services are left as they are and their status is printed.
                    if (sc.Status.Equals(ServiceControllerStatus.Stopped))
                    {
                        sc.Start();
                        // WaitForStatus throws a timeout exception after 30 seconds; the catch
                        // prints it and no status text is written for that service.
                        sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                        Console.Write((spacePad.Substring(0, (maxLen - info.Length))) + "[Service status:" + ServiceControllerStatus.Running.ToString() + "]");
                    }
                    else
                    {
                        Console.Write((spacePad.Substring(0, (maxLen - info.Length))) + "[Service status:" + sc.Status.ToString() + "]");
                    }
                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.Message);
                }
            }
            string label = Environment.NewLine + "Checking Long path";
            Console.Write(label);
            // res is either "success" or an exception message from RegMgr. These calls sit outside
            // any try, so they rely on RegMgr catching its own errors.
            var res = RegMgr.RegisterLongPath();
            Console.Write((spacePad.Substring(0, (maxLen - label.Length))) + "[Result:" + res + "]");
            label = Environment.NewLine + "Checking net share";
            Console.Write(label);
            res = RegMgr.RegisterShare();
            Console.Write((spacePad.Substring(0, (maxLen - label.Length))) + "[Result:" + res + "]");

            Console.WriteLine(Environment.NewLine + "Checking Network profile.");
            // Only the single profile returned here is checked or changed.
            NetworkProfile profile = GetNetworkProfile();
            if (profile == null)
            {
                Console.WriteLine("    Check Network profile failed");
            }
            else
            {
                Console.WriteLine("    Check Network profile Result:" + profile.NetworkCategory);
                // The category counts as already set when it reads "private" in any case or "1",
                // the value SetNetworkProfile writes. Anything else triggers the change.
                if (!string.Equals(profile.NetworkCategory, "private", StringComparison.OrdinalIgnoreCase) && profile.NetworkCategory != "1")
                {
                    Console.WriteLine("    Changing Network category.");
                    // InterfaceIndex is 0 when GetNetworkProfile found no index property.
                    SetNetworkProfile(profile.InterfaceIndex);
                }
            }

            //checking firewall
            label = Environment.NewLine + "Check Firewall rule";
            Console.Write(label);
            string[] ruleNames = { "WMI-WINMGMT-In-TCP", "WMI-WINMGMT-In-TCP-NoScope", "FPS-SMB-In-TCP", "FPS-SMB-In-TCP-NoScope", "WINRM-HTTP-In-TCP", "WINRM-HTTP-In-TCP-NoScope" };
            foreach (var ruleName in ruleNames)
            {
                try
                {
                    // Null comes back only after an exception. When the rule does not exist, a
                    // FirewallRule with default values is returned, and its empty Profile fails
                    // the test below.
                    FirewallRule rule = GetFirewallRule(ruleName);
                    if (rule == null)
                    {
                        continue;
                    }
                    else
                    {
                        // Turning a null Profile into an empty string keeps the IndexOf calls
                        // below from throwing.
                        if (string.IsNullOrEmpty(rule.Profile))
                        {
                            rule.Profile = "";
                        }
                        if (rule != null)
                        {
                            // The test is a case-sensitive substring match on the profile text, so
                            // "Domain, Private" matches and "Public" alone does not. A
                            // non-matching rule is left untouched.
                            if ((rule.Profile.IndexOf("Private") >= 0 || (rule.Profile.IndexOf("Domain") >= 0)))
                            {
                                if (!rule.Enabled)
                                {
                                    // Cmdlet errors are printed by SetFirewall rather than thrown,
                                    // so the loop continues with the next rule.
                                    SetFirewall("Set-NetFirewallRule -Name \"" + ruleName + "\" -Enabled true");
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The red color stays on for all later output until it is reset to white after
                    // the loop.
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("    " + ex.Message);
                }
            }
            // OK is printed whatever happened to the individual rules.
            Console.Write((spacePad.Substring(0, (maxLen - label.Length))) + "[Result:OK]");
            Console.WriteLine("");
            Console.ForegroundColor = ConsoleColor.White;

            Console.WriteLine("");
            Console.WriteLine("Begin config powershell");
            RemotingConfigurator configurator = new RemotingConfigurator();
            // Start returns right after launching a foreground thread, so Main ends while that
            // thread keeps the process running.
            configurator.Start();
        }
        /// <summary>
        /// The select narrows the output to four properties. The first non-null object fills the
        /// rule, and the loop then stops. Name is taken from the argument, not from the output.
        /// DisplayName and Profile fall back to "" when null, and Enabled is true only when the
        /// value's text is "true" in any case.
        /// </summary>
        static FirewallRule GetFirewallRule(string name)
        {
            FirewallRule rule = null;
            Runspace runspace = null;
            try
            {
                var commandText = "Get-NetFirewallRule -Name \"" + name + "\" | select Name,DisplayName,Profile,Enabled";
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
                using (PowerShell powerShellInstance = PowerShell.Create())
                {
                    powerShellInstance.Runspace = runspace;
                    powerShellInstance.AddScript(commandText);
                    System.Collections.ObjectModel.Collection<PSObject> PSOutput = powerShellInstance.Invoke();
                    if (PSOutput == null)
                    {
                        return null;
                    }
                    else
                    {


                        // With an empty result the loop never runs, so this rule is returned with
                        // null text fields and Enabled false.
                        rule = new FirewallRule();
                        foreach (PSObject ps in PSOutput)
                        {
                            if (ps != null)
                            {
                                rule.DisplayName = ps.Properties["DisplayName"].Value == null ? "" : ps.Properties["DisplayName"].Value.ToString();
                                rule.Name = name;
                                rule.Enabled = (ps.Properties["Enabled"].Value != null && ps.Properties["Enabled"].Value.ToString().ToLower() == "true");
                                rule.Profile = ps.Properties["Profile"].Value == null ? "" : ps.Properties["Profile"].Value.ToString();
                                break;
                            }
                        }
                        return rule;
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
                // Exceptions, including a failing Open, print the message and return null; finally
                // still closes and disposes the runspace.
                return null;
            }
            finally
            {
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }
            }
        }
        /// <summary>
        /// Runs the given script text. Exceptions, and the non-terminating PowerShell errors that
        /// go to the error stream rather than throwing, are printed with a prefix.
        /// </summary>
        static void SetFirewall(string commandText)
        {
            Runspace runspace = null;
            try
            {
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
                using (PowerShell powerShellInstance = PowerShell.Create())
                {
                    powerShellInstance.Runspace = runspace;
                    powerShellInstance.AddScript(commandText);
                    powerShellInstance.Invoke();
                    foreach (ErrorRecord error in powerShellInstance.Streams.Error)
                        Console.WriteLine("setfirewall:" + error);
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine("setfirewall:" + ee.Message);
            }
            finally
            {
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the first connection profile whose NetworkCategory is non-null. It returns null
        /// when no output matches or when an exception occurs before a match. All profiles are
        /// counted and printed, but only the first match is kept.
        /// </summary>
        static NetworkProfile GetNetworkProfile()
        {
            NetworkProfile profile = null;
            Runspace runspace = null;
            try
            {
                var commandText = "Get-NetConnectionProfile | select-object *";
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
                using (PowerShell powerShellInstance = PowerShell.Create())
                {
                    powerShellInstance.Runspace = runspace;
                    powerShellInstance.AddScript(commandText);
                    System.Collections.ObjectModel.Collection<PSObject> PSOutput = powerShellInstance.Invoke();
                    if (PSOutput == null)
                    {
                        return null;
                    }
                    else
                    {
                        Console.WriteLine(string.Format("    Result Count:{0}", PSOutput.Count));
                        foreach (PSObject ps in PSOutput)
                        {
                            if (ps != null && ps.Properties["NetworkCategory"].Value != null)
                            {
                                profile = new NetworkProfile();
                                profile.NetworkCategory = ps.Properties["NetworkCategory"].Value == null ? "" : ps.Properties["NetworkCategory"].Value.ToString();
                                profile.Name = ps.Properties["Name"].Value == null ? "" : ps.Properties["Name"].Value.ToString();
                                // Convert.ToInt32 accepts a boxed integer or numeric text; a
                                // missing index becomes 0.
                                profile.InterfaceIndex = ps.Properties["InterfaceIndex"].Value == null ? 0 : Convert.ToInt32(ps.Properties["InterfaceIndex"].Value);
                                profile.InterfaceAlias = ps.Properties["InterfaceAlias"].Value == null ? "" : ps.Properties["InterfaceAlias"].Value.ToString();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine("    Get Network Profile:" + ee.Message);
            }
            finally
            {
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }
            }
            return profile;
        }
        /// <summary>
        /// Sets the category of one interface to '1', the value Main accepts as private. Errors
        /// that go to the PowerShell error stream are not read here, so only thrown exceptions are
        /// printed.
        /// </summary>
        static void SetNetworkProfile(int interfaceIndex)
        {
            Runspace runspace = null;
            try
            {
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
                using (PowerShell powerShellInstance = PowerShell.Create())
                {
                    powerShellInstance.Runspace = runspace;
                    var commandText = string.Format("Set-NetConnectionProfile -InterfaceIndex {0} -NetworkCategory '1'", interfaceIndex);
                    powerShellInstance.AddScript(commandText);
                    var res = powerShellInstance.Invoke();
                    if (res == null)
                        return;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine("Changing Network Profile:" + ee.Message);
            }
            finally
            {
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }
            }
        }
        public static void NetFwAddApps(string name, string executablePath)
        {
        }
    }
}
