/*
 * Checks that Settings.aweberParameters builds a form-encoded sign-up body with its fixed fields
 * first and the set name and email last, with the email's @ written as %40.
 */
using CalveTec;
using Xunit;

namespace WebStatsNinja.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void TheSignUpBodyHoldsEveryFieldInOrder()
        {
            Settings settings = new Settings();
            settings.name = "Jane";
            settings.email = "jane@example.com";

            Assert.Equal("meta_web_form_id=YOUR_WEB_FORM_ID&meta_split_id=&listname=webstatsninja&" +
                "redirect=http://www.aweber.com/thankyou-coi.htm?m=text&meta_adtracking=WebStatsNinja&" +
                "meta_message=1&meta_required=email&meta_forward_vars=&meta_tooltip=&name=Jane&email=jane%40example.com",
                settings.aweberParameters());
        }
    }
}
