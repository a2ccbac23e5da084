/*
 * Records runtime facts when the object is built: the DNS host name and the version of the
 * assembly that holds this class, both through virtual methods a subclass can override.
 * CurrentUser and ServerIPAddress stay unset until assigned.
 */
using System.Net;
using System.Reflection;

namespace Galvinia.Util;

public class ApplicationDetails
{
    public ApplicationDetails()
    {
        ServerName = GetHostName();
        SoftwareVersion = GetVersion();
    }

    public virtual string? CurrentUser { get; set; }
    public virtual string SoftwareVersion { get; set; }
    public virtual string ServerName { get; set; }
    public virtual string ServerIPAddress { get; set; }

    public virtual string GetVersion()
    {
        return Assembly.GetExecutingAssembly().GetName().Version!.ToString();
    }

    public virtual string GetHostName()
    {
        return Dns.GetHostName();
    }
}
