/// <summary>
/// Gives T one shared instance, made as a TI on first use of Instance.
/// </summary>
public abstract class AbstractSingleton<T, TI> where TI : T, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TI();
            }
            return instance;
        }
    }
}
