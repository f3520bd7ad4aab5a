using UnityEngine;

/// <summary>
/// The casino screen (Utils.Menus.Casino), and the look-ups of the art and name of a prize.
/// </summary>
public class CasinoMenu : MenuScreenBase
{
    /// <summary>
    /// Kinds of item prize.
    /// </summary>
    public enum Prize
    {
        Car,
        Level
    }

    /// <summary>
    /// The thumbnail of a car or level: sprite "car" or "level" followed by the id.
    /// </summary>
    public static Sprite GetThumbSprite(Prize prize, int id)
    {
        string spriteName = (prize == Prize.Car ? "car" : "level") + id;
        return AssetManager.Instance.GetSprite(spriteName, false);
    }

    /// <summary>
    /// The localisation key of the name of a car or level; empty when the catalogue lacks it.
    /// </summary>
    public static string GetPrizeName(Prize prize, int id)
    {
        if (prize == Prize.Car)
        {
            CarData car = GameManager.Instance.GetCar(id);
            return car != null ? car.localizationKey : string.Empty;
        }

        Arena level = GameManager.Instance.GetLevel(id);
        return level != null ? level.nameKey : string.Empty;
    }
}
