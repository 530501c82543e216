/*
 * Declares a session store whose values are read and written by string key.
 */
namespace ObdaLor.Licensing
{
    public interface ISession
    {
        object this[string key]
        {
            get;
            set;
        }
    }
}
