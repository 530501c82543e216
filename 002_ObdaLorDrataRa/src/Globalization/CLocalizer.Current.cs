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
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_EXPIRE_TODAY;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_EXPIRE_TOMORROW
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_EXPIRE_TOMORROW;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_FIRST_BILLED
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_FIRST_BILLED;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_HAS_EXPIRED
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_HAS_EXPIRED;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_HAS_EXPIRED_NO_DATE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_HAS_EXPIRED_NO_DATE;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_ID
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_ID;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_LIMIT;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_INSTRUCTIONS
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_LIMIT_INSTRUCTIONS;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_NONE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_LIMIT_NONE;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_USED
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_LIMIT_USED;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_USED_INSTRUCTIONS
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_LIMIT_USED_INSTRUCTIONS;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_LIMIT_VIEW_USAGE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_LIMIT_VIEW_USAGE;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_OR_SWITCH_TO_FREE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_OR_SWITCH_TO_FREE;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_SET_LIMIT
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_SET_LIMIT;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_SWITCH_TO_FREE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_SWITCH_TO_FREE;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_TITLE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_TITLE;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_TO_CONTINUE_ENTER_CC
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_TO_CONTINUE_ENTER_CC;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_USING_FREE_VERSION
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_USING_FREE_VERSION;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_VIEW_STATEMENT
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_VIEW_STATEMENT;
        return str;
      }
    }

    public string FB_YOUR_ACCOUNT_VIEW_STATEMENT_FREE_ACCOUNT
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_ACCOUNT_VIEW_STATEMENT_FREE_ACCOUNT;
        return str;
      }
    }

    public string FB_YOUR_CHANGES_ARE_HIGHLIGHTED_IN
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_CHANGES_ARE_HIGHLIGHTED_IN;
        return str;
      }
    }

    public string FB_YOUR_EMAIL
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_EMAIL;
        return str;
      }
    }

    public string FB_YOUR_DRATARA_ON_DEMAND_ACCOUNT
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_DRATARA_ON_DEMAND_ACCOUNT;
        return str;
      }
    }

    public string FB_YOUR_DRATARA_ON_DEMAND_ACCOUNT_TITLE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_DRATARA_ON_DEMAND_ACCOUNT_TITLE;
        return str;
      }
    }

    public string FB_YOUR_OD_ACCOUNT
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_OD_ACCOUNT;
        return str;
      }
    }

    public string FB_YOUR_OD_ACCOUNT_TITLE
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_OD_ACCOUNT_TITLE;
        return str;
      }
    }

    public string FB_YOUR_OTHER_CASES
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_OTHER_CASES;
        return str;
      }
    }

    public string FB_YOUR_PLAN
    {
      get
      {
        string str = null;
        str = this.sFB_YOUR_PLAN;
        return str;
      }
    }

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
          if (CLocalizer.langCurrent == null)
            CLocalizer.langCurrent = new CLocalizer();
          CLocalizer.LoadLanguageFromUICulture(CLocalizer.langCurrent);
          current = (CLocalizer)CLocalizer.langCurrent.MemberwiseClone();
        }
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
      name = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
      __Global.__Current.InternalLoadLanguageInto(name, true, lang);
    }
  }
}
