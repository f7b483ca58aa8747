/*
 * Tests connectivity to a host and reports each attempt through events. ConnectionInfo holds saved
 * login details. The plain password is never serialized, and the encrypted bytes are written only
 * when RememberMe is set. The two Connect overloads share one pattern: raise OnConnecting, try the
 * connection, rewrite any exception into a "Failed to connect" message, and always raise
 * OnConnectionComplete from finally, before any exception reaches the caller.
 */
using System;
using System.Linq;
using System.Management;
using MySql.Data.MySqlClient;
using JaltaDor.Exceptions;
using JaltaDor.Interfaces.Models;

namespace JaltaDor.Models
{
    [Serializable]
    public class ConnectionInfo
    {
        byte[] _encryptedString = null;
        System.Security.SecureString _password;
        #region Attributes
        public AuthenticationType AuthType { get; set; }
        public string ServerName{ get; set; }
        public string UserName { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public System.Security.SecureString Password { get { return _password; } set { _password = value; EncryptedString = Helper.CryptoHelper.Encrypt(Helper.ExtensionClass.ConvertToUnsecureString(Password)); } }
        /// <summary>
        /// Checked when read, so the order in which RememberMe and Password are set does not
        /// matter. Without RememberMe, null is returned and nothing is persisted.
        /// </summary>
        public byte[] EncryptedString { get { if (!RememberMe) return null;  else return _encryptedString; } set { _encryptedString = value; } }
        public bool RememberMe { get; set; }
        public uint Port { get; set; }
        #endregion

    }
    public  class ConnectToServerModel : IConnectToServerModel
    {
        public ConnectToServerModel()
        {
        }
        #region Events
        public event ConnectEventHandler OnConnecting;
        public event ConnectionCompleteEventHandler OnConnectionComplete;
        #endregion
        #region Public methods

        /// <summary>
        /// Opens and closes a MySQL connection only to prove the credentials work, returning true
        /// on success. Failures are thrown rather than returned as false.
        /// </summary>
        public bool Connect(string userName, string password, uint port, string hostName)
        {
            bool isSuccessful = false;
            try
            {
                if (OnConnecting != null)
                {
                    OnConnecting();
                }
                MySqlConnectionStringBuilder sqlConnectionStrBuilder = new MySqlConnectionStringBuilder();
                sqlConnectionStrBuilder.Server = hostName;
                sqlConnectionStrBuilder.UserID = userName;
                sqlConnectionStrBuilder.Password = password;
                // Port 0 leaves the builder's default port.
                if (port != 0)
                {
                    sqlConnectionStrBuilder.Port = port;
                }
                MySqlConnection conn = new MySqlConnection(sqlConnectionStrBuilder.ToString());
                conn.Open();
                conn.Close();
                isSuccessful = true;
            }
            catch (System.UnauthorizedAccessException ex)
            {
                isSuccessful = false;
                new ConnectToServerException(string.Format("Failed to connect {0}. {1}", hostName, ex.Message),ex);
                throw new Exception(string.Format("Failed to connect {0}. {1}", hostName,"Access is denied."));
            }
            catch (Exception ex)
            {
                isSuccessful = false;
                // Text from the first '(' on is dropped. Example: "Unable to connect (timeout)"
                // becomes "Failed to connect host1. Unable to connect ".
                if(ex.Message.Contains('(')){
                    new ConnectToServerException(string.Format("Failed to connect {0}. {1}", hostName, ex.Message), ex);
                    throw new Exception(string.Format("Failed to connect {0}. {1}", hostName, ex.Message.Split('(')[0]));
                }
                else
                {
                    throw new ConnectToServerException(string.Format("Failed to connect {0}. {1}", hostName, ex.Message), ex);
                }
            }
            finally
            {
                // Failures report Failed here before the rethrown exception reaches the caller.
                // The event also carries the password in plain text.
                if (OnConnectionComplete != null)
                {
                    OnConnectionComplete(new HostInformation()
                    {
                        HostName = hostName,
                        Status = isSuccessful ? ConnectionStatus.Connected : ConnectionStatus.Failed,
                        UserID = userName,
                        Password = password,
                        Port = port
                    });
                }
            }
            return isSuccessful;
        }
        /// <summary>
        /// Builds a WMI namespace path, local for "localhost" in any case and remote otherwise, and
        /// reports success. A null hostName throws from ToUpper and goes through the catch blocks
        /// below.
        /// </summary>
        public bool Connect(string hostName)
        {
            bool isSuccessful = false;
            string connectionASString = string.Empty;
            try
            {
                if (OnConnecting != null)
                {
                    OnConnecting();
                }
                if (hostName.ToUpper().Equals("LOCALHOST"))
                {
                    connectionASString = @"root\cimv2";
                }
                else
                {
                    connectionASString = string.Format(@"\\{0}\root\cimv2", hostName);
                }
                isSuccessful = true;
            }
            catch (System.UnauthorizedAccessException ex)
            {
                isSuccessful = false;
                new ConnectToServerException(string.Format("Failed to connect {0}. {1}", hostName, ex.Message), ex);
                throw new Exception(string.Format("Failed to connect {0}. {1}", hostName, "Access is denied."));
            }
            catch (Exception ex)
            {
                isSuccessful = false;
                if (ex.Message.Contains('('))
                {
                    new ConnectToServerException(string.Format("Failed to connect {0}. {1}", hostName, ex.Message), ex);
                    throw new Exception(string.Format("Failed to connect {0}. {1}", hostName, ex.Message.Split('(')[0]));
                }
                else
                {
                    throw new ConnectToServerException(string.Format("Failed to connect {0}. {1}", hostName, ex.Message), ex);
                }
            }
            finally
            {
                if (OnConnectionComplete != null)
                {
                    // This overload always reports port 3306 with empty credentials.
                    OnConnectionComplete(new HostInformation()
                    {
                        HostName = hostName,
                        Status = isSuccessful ? ConnectionStatus.Connected : ConnectionStatus.Failed,
                        UserID = string.Empty,
                        Password = string.Empty,
                        Port = 3306
                    });
                }
            }
            return isSuccessful;
        }
        #endregion        
    }
}
