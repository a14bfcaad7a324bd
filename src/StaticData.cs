/// <summary>
/// Fixed rewards and addresses.
/// </summary>
public static class StaticData
{
    // hints for a watched rewarded video (the shop's "5 Hints")
    public const int hint_reward_AD = 5;
    // hints for the first clear of every 20th stage
    public const int hint_reward_clear_stage_20th = 3;
    // hints for the first clear of a whole theme
    public const int hint_reward_clear_theme = 5;

    public const string androidPlayStoreURL = "https://store.example.com/app/hexblock";
    public const string androidGamePageURL = "https://store.example.com/developer/games";
    public const string companyPageURL = "https://www.example.com/";
}
