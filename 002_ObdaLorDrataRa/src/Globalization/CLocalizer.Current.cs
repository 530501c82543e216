/*
 * Serves localized account, billing and page text as read-only properties over string fields, and
 * supplies per-thread instances through the static Current. Current guards one shared static
 * instance with langCurrentLock. Under that lock it creates the instance if needed, refills it
 * through LoadLanguageFromUICulture, and clones it. Callers read the FB_ properties only from the
 * returned clone, so the shared instance is never read outside the lock.
 */
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using Wasabi.Runtime;
using Wasabi.Runtime.ADO;
using System.Data.Common;
using System.Threading;
using ObdaLor.DrataRa.Database;
using ObdaLor.DrataRa.Plugins.Api;

namespace ObdaLor.DrataRa.Globalization
{
  public partial class CLocalizer
  {
    /// <summary>
    /// Each FB_ property returns the matching backing string as loaded by the last language load.
    /// It stays null until a load has filled it.
    /// </summary>
    public string FB_YOUR_ACCOUNT_EXPIRE_TODAY
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_EXPIRE_TODAY;
      }
    }

    public string FB_YOUR_ACCOUNT_EXPIRE_TOMORROW
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_EXPIRE_TOMORROW;
      }
    }

    public string FB_YOUR_ACCOUNT_FIRST_BILLED
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_FIRST_BILLED;
      }
    }

    public string FB_YOUR_ACCOUNT_HAS_EXPIRED
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_HAS_EXPIRED;
      }
    }

    public string FB_YOUR_ACCOUNT_HAS_EXPIRED_NO_DATE
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_HAS_EXPIRED_NO_DATE;
      }
    }

    public string FB_YOUR_ACCOUNT_ID
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_ID;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_LIMIT;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_INSTRUCTIONS
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_LIMIT_INSTRUCTIONS;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_NONE
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_LIMIT_NONE;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_USED
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_LIMIT_USED;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_USED_INSTRUCTIONS
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_LIMIT_USED_INSTRUCTIONS;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_VIEW_USAGE
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_LIMIT_VIEW_USAGE;
      }
    }

    public string FB_YOUR_ACCOUNT_OR_SWITCH_TO_FREE
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_OR_SWITCH_TO_FREE;
      }
    }

    public string FB_YOUR_ACCOUNT_SET_LIMIT
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_SET_LIMIT;
      }
    }

    public string FB_YOUR_ACCOUNT_SWITCH_TO_FREE
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_SWITCH_TO_FREE;
      }
    }

    public string FB_YOUR_ACCOUNT_TITLE
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_TITLE;
      }
    }

    public string FB_YOUR_ACCOUNT_TO_CONTINUE_ENTER_CC
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_TO_CONTINUE_ENTER_CC;
      }
    }

    public string FB_YOUR_ACCOUNT_USING_FREE_VERSION
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_USING_FREE_VERSION;
      }
    }

    public string FB_YOUR_ACCOUNT_VIEW_STATEMENT
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_VIEW_STATEMENT;
      }
    }

    public string FB_YOUR_ACCOUNT_VIEW_STATEMENT_FREE_ACCOUNT
    {
      get
      {
        return this.sFB_YOUR_ACCOUNT_VIEW_STATEMENT_FREE_ACCOUNT;
      }
    }

    public string FB_YOUR_CHANGES_ARE_HIGHLIGHTED_IN
    {
      get
      {
        return this.sFB_YOUR_CHANGES_ARE_HIGHLIGHTED_IN;
      }
    }

    public string FB_YOUR_EMAIL
    {
      get
      {
        return this.sFB_YOUR_EMAIL;
      }
    }

    public string FB_YOUR_DRATARA_ON_DEMAND_ACCOUNT
    {
      get
      {
        return this.sFB_YOUR_DRATARA_ON_DEMAND_ACCOUNT;
      }
    }

    public string FB_YOUR_DRATARA_ON_DEMAND_ACCOUNT_TITLE
    {
      get
      {
        return this.sFB_YOUR_DRATARA_ON_DEMAND_ACCOUNT_TITLE;
      }
    }

    public string FB_YOUR_OD_ACCOUNT
    {
      get
      {
        return this.sFB_YOUR_OD_ACCOUNT;
      }
    }

    public string FB_YOUR_OD_ACCOUNT_TITLE
    {
      get
      {
        return this.sFB_YOUR_OD_ACCOUNT_TITLE;
      }
    }

    public string FB_YOUR_OTHER_CASES
    {
      get
      {
        return this.sFB_YOUR_OTHER_CASES;
      }
    }

    public string FB_YOUR_PLAN
    {
      get
      {
        return this.sFB_YOUR_PLAN;
      }
    }

    /// <summary>
    /// All callers share one langCurrent instance, so create, load and clone must run as one step.
    /// Without the lock, one thread's load could overwrite strings while another thread clones
    /// them, and one copy could end up with text from two cultures.
    /// </summary>
    private static readonly object langCurrentLock = new object();

    /// <summary>
    /// Every call reloads the language for the calling thread's UI culture into one shared static
    /// instance and returns a copy of it, so each caller keeps the strings of its own culture. The instance
    /// is created lazily on first use and then reused.
    /// </summary>
    public static CLocalizer Current
    {
      get
      {
        CLocalizer current = null;
        lock (CLocalizer.langCurrentLock)
        {
          // The first call creates the shared instance. Later calls reuse it and only reload its
          // strings.
          if (CLocalizer.langCurrent == null)
            CLocalizer.langCurrent = new CLocalizer();
          // The load must come before the clone so the copy holds this thread's culture. For
          // example, a thread on fr-FR and then one on de-DE each get a copy filled for their own
          // tag. The shared instance is left holding the de-DE strings.
          CLocalizer.LoadLanguageFromUICulture(CLocalizer.langCurrent);
          // MemberwiseClone is a shallow copy, and the string fields point to the same immutable
          // strings. A later reload replaces the shared instance's field references, not the
          // strings, so the copy keeps its text.
          current = (CLocalizer)CLocalizer.langCurrent.MemberwiseClone();
        }
        // The clone is returned after the lock is released, so reading its properties never blocks
        // other callers.
        return current;
      }
    }

    /// <summary>
    /// The culture is taken from the IETF language tag of the current thread's UI culture, so the
    /// result depends on the request thread that calls Current.
    /// </summary>
    private static void LoadLanguageFromUICulture(CLocalizer lang)
    {
      string name = null;
      // The tag has the form "en-US" and is read from whatever thread calls this.
      name = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
      // The strings are loaded into lang in place rather than into a new object, which lets
      // Current keep reusing one instance.
      __Global.__Current.InternalLoadLanguageInto(name, true, lang);
    }
  }
}
