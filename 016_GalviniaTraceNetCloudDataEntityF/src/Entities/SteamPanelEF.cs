/*
 * A panel subtype that adds no members; every column and navigation comes from PanelEF.
 */
namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class SteamPanelEF : PanelEF
{

}
