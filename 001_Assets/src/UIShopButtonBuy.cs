/*
 * Keeps a shop button in step with purchase state. On Start and on every enable, it asks the shop
 * manager whether the target product is bought, and if so it disables the button and shows the
 * sold text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIShopButtonBuy : MonoBehaviour
{
    [SerializeField] private Text buttonText;

    private Button button;

    [SerializeField] private string targetProductId = string.Empty;
    [SerializeField] private string productBuyText = "BUY";
    [SerializeField] private string productSoldText = "SOLD";

    void Start()
    {
        RefreshStatus();
    }

    void OnEnable()
    {
        RefreshStatus();
    }

    private void RefreshStatus()
    {
        // The button is cached lazily because OnEnable runs before Start.
        if (button == null)
            button = GetComponent<Button>();

        bool isBought = ShopManager.main.IsProductPurchased(targetProductId);

        button.interactable = !isBought;
        buttonText.text = isBought ? productSoldText : productBuyText;
    }
}
