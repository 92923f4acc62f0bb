/*
 * Declares one hook that invokes a named script method with optional string parameters.
 */
namespace Diagnostics.Common
{
    public interface IUserInterface
    {
        void CallJavaScript(string method, string parameters = null);
    }
}
