using Xunit;

// CAdvertising's remote configuration "chartboostFrequency sponsorPayFrequency from [to]" (d.M.yyyy, the window in
// which the first launch must fall), seen through the Chartboost interstitials on nine main menu activations.
public class AdsTests : GameTest
{
    [Theory]
    [InlineData("3 1 1.1.2000", 3)]            // every third
    [InlineData("1 1 1.1.2000 1.1.2999", 9)]   // first launch inside the window
    [InlineData("1 1 1.1.2999", 0)]            // before it
    [InlineData("1 1 1.1.2000 1.1.2001", 0)]   // after it
    [InlineData("0 1 1.1.2000", 0)]            // frequency 0: off
    [InlineData("one 1 1.1.2000", 0)]          // a bad row
    [InlineData(null, 0)]                      // no configuration
    public void ChartboostOnTheMainMenuFollowsTheConfiguration(string configuration, int shown)
    {
        string output = Start(ads: configuration);
        for (int i = 0; i < 9; i++)
        {
            // Settings and back: each pass reactivates the main menu once, so nine passes at
            // frequency 3 show three interstitials.
            output += Run("tap SettingsButton", "wait 0.5", "key escape", "wait 0.5");
        }
        Assert.Equal(shown, Count(output, Chartboost));
        // Only a missing or unparsable configuration logs a load error. Dates outside the window
        // and frequency 0 do not.
        bool bad = configuration == null || configuration.StartsWith("one");
        Assert.Equal(bad, output.Contains("CAdvertising.LoadConfiguration Error: "));
    }
}
