/*
 * Lists the two states an application can be in, stopped or running.
 */
namespace WdtAppMgr
{
    public enum APPLICATION_STATE
    {
        STOPPED,
        RUNNING
    }
}
