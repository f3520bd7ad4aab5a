using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture and name of the car being customised; player 2's picture faces the other way.
/// </summary>
public class CharacterPotrait : MonoBehaviour
{
    [SerializeField]
    private Image _portrait;

    [SerializeField]
    private Text _nameLabel;

    /// <summary>
    /// Portrait sprites indexed by car id.
    /// </summary>
    [SerializeField]
    private Sprite[] _portraits = new Sprite[0];

    public void Initialise(CarID character, bool isPlayer1)
    {
        int carId = (int)character;
        _portrait.sprite = carId >= 0 && carId < _portraits.Length ? _portraits[carId] : null;
        _portrait.transform.localScale = new Vector3(isPlayer1 ? 1f : -1f, 1f, 1f);
        _nameLabel.text = LocalizationManager.Instance.GetString(GameManager.Instance.GetCar(carId).localizationKey);
    }
}
