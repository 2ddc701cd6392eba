/*
 * Gives a list of WDTApplication entries its own name, adding no members.
 */
namespace cliext
{
    public class ApplicationList : System.Collections.Generic.List<WdtAppMgr.WDTApplication>
    {
    }
}
