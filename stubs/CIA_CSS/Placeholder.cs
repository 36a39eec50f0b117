// Temporary: replaced by the working bodies (Session.cs, Context.cs).
namespace CIA_CSS
{
    public class CSS_ServerClass : CSS_Server
    {
        public ICSS_Session Session => throw new System.NotImplementedException();
    }
}
namespace CSS_Patient { public class PatientClass { } }
namespace CSS_Encounter { public class EncounterClass { } }
namespace CSS_User { public class UserClass { } }
namespace CSS_Site { public class SiteClass { } }
namespace CIA_VIM { public class VIMClass { } }
