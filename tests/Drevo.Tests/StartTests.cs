using Android.Views;
using Xunit;

namespace Drevo.Tests
{
    public class StartTests
    {
        [Theory]
        [InlineData("ru", "tapus_ru")]
        [InlineData("de", "tapus")]
        public void StartAppliesTheLanguageAndShowsTheHintOnTheFirstLaunchOnly(string language, string image)
        {
            var phone = TestPhone.New();
            phone.SetPreference("key_language", language);
            phone.Launch();
            Assert.IsType<HomeScreen>(phone.Top);
            Assert.Equal(language, phone.Top.Resources.Configuration.Locale.Language);
            Assert.Equal(ViewStates.Visible, phone.Find("hint_frame").Visibility);
            Assert.Equal(ViewStates.Gone, phone.Find("views_container").Visibility);
            Assert.Contains("scribble_gesture ImageView img=" + image + " ", phone.Screen());

            phone.Tap("hint_got_it_button");
            Assert.Equal(ViewStates.Gone, phone.Find("hint_frame").Visibility);
            Assert.Equal(ViewStates.Visible, phone.Find("views_container").Visibility);

            phone.Launch();
            Assert.IsType<HomeScreen>(phone.Top);
            Assert.Equal(ViewStates.Gone, phone.Find("hint_frame").Visibility);
            Assert.Equal(ViewStates.Visible, phone.Find("views_container").Visibility);
        }
    }
}
