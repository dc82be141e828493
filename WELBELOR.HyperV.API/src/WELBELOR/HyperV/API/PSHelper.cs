using WELBELOR.HyperV.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;

namespace WELBELOR.HyperV.API
{
    public class PSHelper
    {
        public static WSManConnectionInfo GetConnect(string remoteComputer,string userName, string password)
        {
            // Port 5985 is the plain HTTP WinRM listener, so the URI is always http and ignores
            // any HTTPS listener on the host.
            var uri = new Uri($"http://{remoteComputer}:5985/wsman");
            System.Security.SecureString pass = new System.Security.SecureString();
            // PSCredential needs a SecureString, so the plain password is copied into one
            // character by character; a null password throws here.
            for (int x=0;x<password.Length;x++)
            {
                pass.AppendChar(password[x]);
            }
            var domain="";
            userName = userName.Replace("/", @"\");

            var names = userName.Split(new char[] { '\\' });

            // A bare user name gets domain "." so the account is resolved on the target machine
            // itself.
            if (names.Length == 1)
            {
                domain = ".";
                userName = names[0];
            }
            else
            {
                domain = names[0];
                userName = names[1];
                if (string.IsNullOrEmpty(domain)) domain = ".";
            }
            // With more than one backslash, only the first two segments are used and the rest is
            // dropped.
            var psc = new PSCredential(domain+"\\"+ userName, pass);
            //WSManConnectionInfo class represents how a connection will be made.
            WSManConnectionInfo wsmc = new WSManConnectionInfo(uri, //Provides the URL of the computer to connect to.
                "http://schemas.microsoft.com/powershell/Microsoft.Powershell", //Represents the URI used to create shell
                psc);                                                           //Used for all authentication
            // Default lets WinRM negotiate the mechanism instead of forcing one.
            wsmc.AuthenticationMechanism = AuthenticationMechanism.Default;

            return wsmc;
        }
        /// <summary>
        /// Error records collected from running pipelines, keyed by PowerShell instance id. This
        /// map is static and shared by every caller, so each use of it holds its lock.
        /// </summary>
        private static Dictionary<string , List<ErrorRecord>> dicErrors;
        static PSHelper()
        {
            dicErrors = new Dictionary<string, List<ErrorRecord>>();
        }

        /// <summary>
        /// remote execute
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connection"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static PSResult<T> ExecuteCommand<T>(WSManConnectionInfo connection, string command,List<string> logs=null) where T : new()
        {
            // A null connection or a "localhost" connection runs in a local in-process runspace
            // instead of over WinRM.
            Runspace runspace = null;
            T result = default(T);
            if (logs == null) logs = new List<string>();
            try
            {
                //Create a remote Runspace.
                if (connection == null || (connection!=null && connection.ComputerName.ToLower() == "localhost"))
                    runspace = RunspaceFactory.CreateRunspace();   //Creates a Runspace using the specified application connection info.
                else
                    runspace = RunspaceFactory.CreateRunspace(connection);   //Creates a Runspace using the specified application connection info.
                try
                {
                    runspace.Open();               //calls WSManConnection object and open socket connection
                }
                catch (Exception ex)
                {
                    // Rethrowing with "throw ex" resets the stack trace; the outer catch only
                    // keeps the message anyway.
                    throw ex;
                }
                //invoke remote command
                result = RunPSCMD<T>(runspace, command, logs);



            }
            catch (Exception ex)
            {
                // Any open or script failure becomes an error result holding only the exception
                // message; nothing propagates to the caller.
                return PSResult<T>.ErrorResult(ex.Message);
            }
            finally
            {
                if (runspace != null)
                {
                    // Close and Dispose run on every path, including after a failed Open.
                    runspace.Close();
                    runspace.Dispose();
                }

            }
            // Only the first output object is mapped, so Data holds a single T and Datas stays
            // empty.
            return PSResult<T>.SuccessResult(result);

        }

        /// <summary>
        /// Despite the name, this always runs the script in a local runspace and never uses WSMan.
        /// </summary>
        public static string TestWSMan(string command)
        {
            Runspace runspace = null;

            string returnString;
            try
            {
                runspace = RunspaceFactory.CreateRunspace();   //Creates a Runspace using the specified Runspace ConnectionInfo.
                runspace.Open();               //calls WSManConnection object and open socket connection

                using (PowerShell ps = PowerShell.Create())   //there are multiple create methods. Create() by default uses currentRunspace.
                {
                    ps.Runspace = runspace;         //sets the allocated runspace

                    ps.AddScript(command);
                    Collection<PSObject> psObjects = ps.Invoke(); //submits the commandline requests(parameters, commands, script) from pwershell object to the allocated runspace and execute.  
                    // Output objects are flattened with ToString and joined with "|"; an empty
                    // output gives an empty string.
                    if (psObjects == null)
                        returnString= null;
                    else
                        returnString= string.Join("|", psObjects.Select(s => s.ToString()).ToArray());
                }


            }
            catch (Exception ex)
            {
                // Failures come back as text starting with "Error:", so callers must check that
                // prefix instead of catching.
                returnString = "Error:" + ex.Message;
            }
            finally
            {
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }
            }
            return returnString;
        }

        public static string ExecuteCommand(WSManConnectionInfo connection, string command)
        {
            Runspace runspace = null;

            string returnString;
            try
            {
                //Create a remote Runspace.
                try
                {
                    if (connection==null)
                        runspace = RunspaceFactory.CreateRunspace();   //Creates a Runspace using the specified Runspace ConnectionInfo.
                    else
                        runspace = RunspaceFactory.CreateRunspace(connection);   //Creates a Runspace using the specified Runspace ConnectionInfo.
                    runspace.Open();               //calls WSManConnection object and open socket connection
                }
                catch (Exception ex)
                {
                    // With no connection a local open failure is not retried.
                    if (connection == null) throw ex;
                    // A "localhost" connection that fails to open over WinRM is retried once
                    // in-process before giving up.
                    if (connection.ComputerName.ToLower() == "localhost")
                    {
                        // The first runspace is disposed before it is replaced; the finally block
                        // disposes the second one.
                        runspace?.Dispose();
                        runspace = RunspaceFactory.CreateRunspace();   //Creates a Runspace using the specified Runspace ConnectionInfo.
                        runspace.Open();               //calls WSManConnection object and open socket connection
                    }
                    else
                    {
                        throw ex;
                    }
                }

                using (PowerShell ps = PowerShell.Create())   //there are multiple create methods. Create() by default uses currentRunspace.
                {
                    ps.Runspace = runspace;         //sets the allocated runspace

                    ps.AddScript(command);
                    Collection<PSObject> psObjects = ps.Invoke(); //submits the commandline requests(parameters, commands, script) from pwershell object to the allocated runspace and execute.  
                    if (psObjects == null)
                        returnString= null;
                    else
                        returnString= string.Join("|", psObjects.Select(s => s.ToString()).ToArray());
                }


            }
            catch (Exception ex)
            {
                // Same "Error:" prefix convention as TestWSMan.
                returnString = "Error:" + ex.Message;
            }
            finally
            {
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }
            }
            return returnString;
        }

        /// <summary>
        /// execute remote command
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connection"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static PSResult<T> ExecuteCommands<T>(WSManConnectionInfo connection, string command) where T : new()
        {
            Runspace runspace = null;
            List<T> result = new List<T>();
            try
            {
                //Create a remote Runspace.
                try
                {
                    runspace = RunspaceFactory.CreateRunspace(connection);   //Creates a Runspace using the specified application connection info.
                    runspace.Open();               //calls WSManConnection object and open socket connection
                }
                catch (Exception ex)
                {
                    // Unlike ExecuteCommand<T>, a null connection is not handled here;
                    // CreateRunspace(null) fails and ends up as an error result.
                    if (connection.ComputerName.ToLower() == "localhost")
                    {
                        runspace?.Dispose();
                        runspace = RunspaceFactory.CreateRunspace();   //Creates a Runspace using the specified Runspace ConnectionInfo.
                        runspace.Open();               //calls WSManConnection object and open socket connection
                    }
                    else
                    {
                        throw ex;
                    }

                }
                //invoke remote command
                result = RunPSCommand<T>(runspace, command);


            }
            catch (Exception ex)
            {
                return PSResult<T>.ErrorResult(ex.Message);
            }
            finally
            {
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }

            }
            // Uses the list overload, so results come back in Datas and Data stays default.
            return PSResult<T>.SuccessResult(result);

        }

        /// <summary>
        /// execute local command
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="runspace"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        private static T RunPSCMD<T>(Runspace runspace, string command,List<string> logs=null) where T : new()
        {
            //Invoke executing powershell commands
            using (PowerShell ps = PowerShell.Create())
            {
                //assign powershell commands to the allocated runspace
                ps.Runspace = runspace;
                                
                ps.AddScript(command); //command text to be executed
                Collection<PSObject> results = ps.Invoke();  //submits the commandline requests(parameters, commands, script) from pwershell object to the allocated runspace and execute
                // Empty output gives default(T), which is null for reference types; the caller
                // still reports success.
                if (results == null || results.Count== 0)
                {
                    if (logs != null) logs.Add("results is null");
                    return default(T);
                }
                var propInfos = typeof(T).GetProperties();
                var resultNames = new List<string>();
                foreach (var psObject in results)
                {
                    // A PSObject request returns the raw first object with no property mapping.
                    if (typeof(T) == typeof(PSObject))
                        return (T)(object)psObject;

                    var t = new T();
                    // Property names are read once from the first object and reused for all of
                    // them, on the assumption that every object has the same shape.
                    if (resultNames.Count == 0)
                    {
                        foreach (var property in psObject.Properties)
                        {
                            resultNames.Add(property.Name);
                        }
                    }

                    foreach (var info in propInfos)
                    {
                        // Properties of T with no matching output property keep their default
                        // value; the match is case-sensitive.
                        if (!resultNames.Contains(info.Name))
                        {
                            continue;
                        }
                        var value = psObject.Properties[info.Name].Value;
                        if (value == null)
                        {
                            info.SetValue(t, value);
                        }
                        else
                        {
                            // Conversion failures are swallowed, so a property that cannot be
                            // converted stays at its default without any error.
                            try
                            {
                                if (info.PropertyType.IsEnum)
                                    info.SetValue(t, Enum.ToObject(info.PropertyType, value));
                                else
                                {
                                    // A 25-character value is taken as a CIM datetime such as
                                    // "20161024000000.000000+480" and parsed specially; other
                                    // strings go through ChangeType.
                                    if (info.PropertyType == typeof(DateTime) && value.ToString().Length == 25) //20161024000000.000000+480
                                        info.SetValue(t, ConvertToDateTime(value.ToString()));
                                    else
                                        info.SetValue(t, Convert.ChangeType(value, info.PropertyType));
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    // The loop only ever looks at the first element.
                    return t;
                }
                return default(T);

            }


        }

        /// <summary>
        /// execute local command
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="runspace"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        private static List<T> RunPSCommand<T>(Runspace runspace, string command) where T : new()
        {
            List<T> result = new List<T>();

            //Invoke executing powershell commands
            using (PowerShell ps = PowerShell.Create())
            {
                //assign powershell commands to the allocated runspace
                ps.Runspace = runspace;
                ps.AddScript(command); //command text to be executed
                Collection<PSObject> results = ps.Invoke();  //submits the commandline requests(parameters, commands, script) from pwershell object to the allocated runspace and execute
                // Unlike RunPSCMD, empty output gives an empty list, not null.
                if (results == null)
                    return new List<T>();

                var propInfos = typeof(T).GetProperties();
                var resultNames = new List<string>();
                foreach (var psObject in results)
                {
                    if (typeof(T) == typeof(PSObject))
                        result.Add((T)(object)psObject);
                    else
                    {
                        var t = new T();
                        if (resultNames.Count == 0)
                        {
                            foreach (var property in psObject.Properties)
                            {
                                resultNames.Add(property.Name);
                            }
                        }

                        foreach (var info in propInfos)
                        {
                            if (!resultNames.Contains(info.Name))
                            {
                                continue;
                            }
                            if (psObject.Properties[info.Name].Value == null)
                            {
                                info.SetValue(t, psObject.Properties[info.Name].Value);
                            }
                            else
                            {
                                try
                                {
                                    if (info.PropertyType.IsEnum)
                                        info.SetValue(t, Enum.ToObject(info.PropertyType, psObject.Properties[info.Name].Value));
                                    else
                                    {
                                        if (info.PropertyType == typeof(DateTime) && psObject.Properties[info.Name].Value.ToString().Length == 25) //20161024000000.000000+480
                                            info.SetValue(t, ConvertToDateTime(psObject.Properties[info.Name].Value.ToString()));
                                        else
                                            info.SetValue(t, Convert.ChangeType(psObject.Properties[info.Name].Value, info.PropertyType));
                                    }
                                }
                                catch
                                {
                                    // A ControllerType that cannot be converted falls back to its
                                    // string form; this only works if the property is typed as
                                    // string.
                                    if (info.Name == "ControllerType")
                                        info.SetValue(t, psObject.Properties[info.Name].Value.ToString());
                                }
                            }
                        }

                        result.Add(t);
                    }
                }
                // This explicit Dispose is repeated by the using block; disposing twice is
                // harmless.
                ps.Dispose();
            }



            return result;
        }

        /// <summary>
        /// transfer time string to datetime type value
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        private static object ConvertToDateTime(string v)
        {
            //20161024000000.000000+480
            TimeSpan offset = TimeSpan.FromMinutes(int.Parse(v.Substring(21)));
            v = v.Substring(0, 21) + (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString(@"hh\:mm");
            v = v.Insert(4, "-").Insert(7, "-").Insert(10, " ").Insert(13, ":").Insert(16, ":");
            // The "+480" minute offset is written as "+08:00", so "20161024000000.000000+480"
            // becomes "2016-10-24 00:00:00.000000+08:00", which Convert.ToDateTime reads.
            return Convert.ToDateTime(v);
        }

        public static string ExecuteCommandWithProcess(WSManConnectionInfo connection, string commandText)
        {
            return ExecuteCommandWithProcess(connection, commandText, false);
        }
        public static string ExecuteCommandWithProcess(WSManConnectionInfo connection, string commandText,bool isReturnID)
        {
            string returnString = "";
            Runspace runspace = null;
            PSDataCollection<PSObject> outputCollection = new PSDataCollection<PSObject>();
            // The output handler does nothing, so collected output is only read after the pipeline
            // ends.
            outputCollection.DataAdded += new EventHandler<DataAddedEventArgs>(Output_DataAdded);
            try
            {
                using PowerShell ps = PowerShell.Create();
                ps.AddScript(commandText);
                // Error records are gathered through the shared dicErrors map, keyed by this
                // instance's id.
                ps.Streams.Error.DataAdded += Error_DataAdded;

                //Create a remote Runspace.
                if (connection==null || connection.ComputerName.ToLower() == "localhost")
                    runspace = RunspaceFactory.CreateRunspace();   //Creates a Runspace using the specified Runspace ConnectionInfo.
                else
                    runspace = RunspaceFactory.CreateRunspace(connection);   //Creates a Runspace using the specified Runspace ConnectionInfo.

                try
                {
                  
                    runspace.Open();               //calls WSManConnection object and open socket connection
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                ps.Runspace = runspace;         //sets the allocated runspace

                //submits the commandline requests(parameters, commands, script) from pwershell object to the allocated runspace and execute
                IAsyncResult objAsyncResult = ps.BeginInvoke<PSObject, PSObject>(null, outputCollection);

                //idle remaining code until powershell command is completed
                objAsyncResult.AsyncWaitHandle.WaitOne();

                // end the invoke call and close remaining open handles.
                ps.EndInvoke(objAsyncResult);

                // The handler is detached before errors are read, so no new records can arrive
                // while the map entry is taken and removed.
                ps.Streams.Error.DataAdded -= Error_DataAdded;

                // Any error record wins over the output, even a non-terminating one from a script
                // that otherwise completed. The messages are joined with commas and returned
                // without the "Error:" prefix.
                lock (dicErrors)
                {
                    if (dicErrors.ContainsKey(ps.InstanceId.ToString()))
                    {
                        var errors = dicErrors[ps.InstanceId.ToString()];
                        dicErrors.Remove(ps.InstanceId.ToString());

                        return string.Join(",", errors.Select(e => e.Exception.Message).ToArray());
                    }
                }

                // Failed or stopped pipelines with no recorded errors report a fixed message.
                if (ps.InvocationStateInfo.State != PSInvocationState.Completed)
                    return "Execute failed.";

                if (isReturnID){
                    foreach(var psObject in outputCollection)
                    {
                        try
                        {                       
                            // When several objects carry "vmid", the last one wins. Objects
                            // without it are skipped, and if none has it the result is "".
                            returnString=psObject.Properties["vmid"].Value.ToString();
                        } 
                        catch
                        {

                        }
                    }
                    return returnString;
                }
                // On success without an id request the result is an empty string, so callers
                // cannot tell it from an empty vmid.
                returnString = "";
            }
            catch (Exception ex) {
                returnString = "Error:" + ex.Message;
            }
            finally
            {
                // Unsubscribing with a new delegate works because delegate equality compares
                // target and method.
                outputCollection.DataAdded -= new EventHandler<DataAddedEventArgs>(Output_DataAdded);
                if (runspace != null)
                {
                    runspace.Close();
                    runspace.Dispose();
                }

            }
            return returnString;


        }

        private static void Error_DataAdded(object sender, DataAddedEventArgs e)
        {
            // The sender is the Error stream of the pipeline, so the record is read by the index
            // it was added at.
            ErrorRecord error = ((PSDataCollection<ErrorRecord>)sender)[e.Index];

            // Concurrent pipelines add here, so the check-then-add holds the map's lock.
            lock (dicErrors)
            {
                if (!dicErrors.ContainsKey(e.PowerShellInstanceId.ToString()))
                    dicErrors.Add(e.PowerShellInstanceId.ToString(), new List<ErrorRecord>());

                dicErrors[e.PowerShellInstanceId.ToString()].Add(error);
            }
        }

        private static void Output_DataAdded(object sender, DataAddedEventArgs e)
        {
            
        }

    }
}
