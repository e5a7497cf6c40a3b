/*
 * Holds the application's configuration as public fields with starting values: registration and
 * activation flags, a cycle counter, a settings file path, display strings, promotional links and
 * autoresponder form fields. The one method, aweberParameters, reads the autoresponder fields and
 * the user's name and email to produce a form-encoded request body. Callers are expected to fill
 * in name and email before calling it, since both start empty.
 */
namespace CalveTec
{
    /// <summary>
    /// Every member is a public field with an initializer, so each new instance starts from these
    /// values and any holder can overwrite them; this class neither checks nor saves changes.
    /// </summary>
    public class Settings
    {
        //user settings
        public bool register = false;
        public bool activated = false;
        public bool trialActivated = false;
        public bool embededRegistration = false;
        
        //operational settings
        public int cycleCount = 0;
        
        //app settings
        public string filePath = @"\PhoenixLabs\WebStatsNinja\Settings.config";
        public string applicationID = "webstatsninjaprog5623";
        public bool reqRegister = true;
        public bool adShown = true;
        public bool adTabShown = true;
        public string activationKey = "YOUR_ACTIVATION_KEY";
        public string trialActivationKey = "YOUR_TRIAL_ACTIVATION_KEY";
        
        public string clickBankID = "YOUR_CLICKBANK_ID";
        public string companyName = "ValraNix";
        public string companySite = "http://valranix.net";
        public string emailPrivacy = "http://www.aweber.com/permission.htm";
        
        public string defaultDisplay = "XXXXXXXXX";
        public string defaultSiteDisplay = "http://www.XXXXXXXXX.com";
        public string emailPrivacyDisplay = "http://www.aweber.com/permission.htm";
        public string formName = "Web Stats Ninja";
        public string adTabName = "ValraNix";
        public string trialAdTabName = "Full Version";
        public string salesURL = "http://products.valranix.net/expireddomaintool/purchase/mit2taxbFULLVER";
        public string adURL = "http://valranix.net/";
        public string trialAdURL = "http://products.valranix.net/expireddomaintool/purchase/mit2taxbFULLVER";
        public string registerURL = "http://valranix.net/webstatsninja/register.html";
        public string thankYouURL = "http://valranix.net/webstatsninja/thankyou.html";
        public string affiliateURL = "";

        public string linkText = "Take It To The Next Level Here";
        public string linkURL = "http://valranix.net/coolstuff.php";
        /// <summary>
        /// The seven link text and URL pairs are separate numbered fields, not a collection, so
        /// adding another pair means adding two new fields.
        /// </summary>
        public string linkText2 = "Take It To The Next Level Here";
        public string linkURL2 = "http://valranix.net/coolstuff.php";
        public string linkText3 = "Take It To The Next Level Here";
        public string linkURL3 = "http://valranix.net/coolstuff.php";
        public string linkText4 = "Take It To The Next Level Here";
        public string linkURL4 = "http://valranix.net/coolstuff.php";
        public string linkText5 = "Take It To The Next Level Here";
        public string linkURL5 = "http://valranix.net/coolstuff.php";
        public string linkText6 = "Take It To The Next Level Here";
        public string linkURL6 = "http://valranix.net/coolstuff.php";
        public string linkText7 = "Take It To The Next Level Here";
        public string linkURL7 = "http://valranix.net/coolstuff.php";


        /// <summary>
        /// This field and affiliateURL start as empty strings rather than null, so reading them
        /// never yields null unless a caller assigns it.
        /// </summary>
        public string linkURLMain = "";

        public string linkTextTrial = "upgrade now...";
        public string linkURLTrial = "http://products.valranix.net/expireddomaintool/purchase/mit2taxbFULLVER";

        //autoresponder settings
        public string autoResponderService = "aweber";

        /// <summary>
        /// The body built by aweberParameters includes neither this address nor
        /// autoResponderService or confirmSite; only meta_web_form_id through email go into it.
        /// </summary>
        public string aweberSite = "http://www.aweber.com/scripts/addlead.pl";
        public string meta_web_form_id = "YOUR_WEB_FORM_ID";
        public string meta_split_id = "";
        public string listname = "webstatsninja";
        public string redirect = "http://www.aweber.com/thankyou-coi.htm?m=text";
        public string meta_adtracking = "WebStatsNinja";
        public string meta_message = "1";
        public string meta_required = "email";
        public string meta_forward_vars = "";
        public string meta_tooltip = "";
        /// <summary>
        /// These two start empty and are the only values aweberParameters URL-encodes. If they are
        /// left unset, the body ends with "name=&amp;email=".
        /// </summary>
        public string name = "";
        public string email = "";
        public string confirmSite = "http://valranix.net/webstatsninja/confirmation.html";
        /// <summary>
        /// Builds a form-encoded body from the autoresponder fields in a fixed order. The name and
        /// email the user enters are URL-encoded, so an "&amp;", "=" or space in them stays in its
        /// field; the other values are joined as they are. Empty fields still appear as "key=" pairs.
        /// </summary>
        public string aweberParameters()
        {
            return
                "meta_web_form_id=" + meta_web_form_id + "&" +
                "meta_split_id=" + meta_split_id + "&" +
                "listname=" + listname + "&" +
                "redirect=" + redirect + "&" +
                "meta_adtracking=" + meta_adtracking + "&" +
                "meta_message=" + meta_message + "&" +
                "meta_required=" + meta_required + "&" +
                "meta_forward_vars=" + meta_forward_vars + "&" +
                "meta_tooltip=" + meta_tooltip + "&" +
                "name=" + System.Net.WebUtility.UrlEncode(name) + "&" +
                "email=" + System.Net.WebUtility.UrlEncode(email);

        }
    }
}
