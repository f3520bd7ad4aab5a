/*
 * Fills a purchase dialog for one character id with its portrait, car thumbnail and localized
 * name, then adds it to DialogManager's queue rather than showing it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPurchasedDialog : Dialog<CharacterPurchasedDialog>
{
    [SerializeField]
    protected Text CharacterName;

    [SerializeField]
    protected Image CharacterPortrait;

    [SerializeField]
    protected GameObject CarThumbnail;

    public void Show(int carId)
    {
        // The paths are built from the id: id 3 loads "Character
        // Portraits/character_portrait_3_blue", while the thumbnail path uses the CarID enum name
        // instead of the number.
        CharacterPortrait.sprite = Resources.Load<Sprite>("Character Portraits/character_portrait_" + carId.ToString() + "_blue");

        var thumb = Resources.Load<Sprite>("CarStaticThumbs/" + ((CarID)carId).ToString() + "_blue_built");

        Debug.Log(thumb.ToString());

        CarThumbnail.GetComponent<Image>().sprite = thumb;
        // Sizes the thumbnail to the sprite's own rect, so it keeps the sprite's pixel size
        // instead of the prefab's.
        CarThumbnail.GetComponent<RectTransform>().sizeDelta = new Vector2(thumb.rect.width, thumb.rect.height);
        
        Debug.Log(CarThumbnail.GetComponent<Image>().sprite.rect.width.ToString());
        
        CharacterName.text = SingletonBase<LocalizationManager>.Instance.GetString(SingletonBase<GameManager>.Instance.GetCar(carId).localizationKey);
        SingletonBase<DialogManager>.Instance.QueueDialog(this);
    }
}
