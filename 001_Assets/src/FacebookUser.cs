/// <summary>
/// The signed-in Facebook user, as FacebookManager.GetMe hands it over.
/// </summary>
public class FacebookUser
{
    public string Name { get; set; }

    /// <summary>
    /// Avatar URL; empty when there is none.
    /// </summary>
    public string Picture { get; set; }

    public long FacebookId { get; set; }
}
