namespace AllaNix.DataBase
{
    /// <summary>
    /// What the stock-count page's "+" creates and hands to FriendPage as its binding context.
    /// </summary>
    public class Friend
    {
    }

    /// <summary>
    /// The page that the stock-count page opens for a Friend.
    /// </summary>
    public class FriendPage : ContentPage
    {
    }
}
