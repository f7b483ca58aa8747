/*
 * Connection progress states and authentication kinds; values are numbered from 0 in declaration
 * order.
 */
namespace JaltaDor.Models
{
    public enum ConnectionStatus
    {
        Connecting,
        Connected,
        Failed
    }

    public enum AuthenticationType
    {
        Windows,
        SQLServer
    }
}
