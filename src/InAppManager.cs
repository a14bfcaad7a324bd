using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Store wrapper: the in-app table's rows are the products. A paid purchase grants what its row
/// sells and then runs the completion action; a failed one grants nothing. The row ranges are the
/// ones the shop and the notices buy: hint packs carry hints, then remove-ads, the daily missions
/// (PopupNoticeDaily), the modes (PopupNotice) and the themes (PopupNoticeTheme).
/// </summary>
public class InAppManager : Singleton<InAppManager>, IStoreListener
{
    const int c_index_remove_ad = 4;
    const int c_index_daily_first = 5;
    const int c_index_daily_last = 8;
    const int c_index_mode_first = 9;
    const int c_index_mode_last = 10;
    const int c_index_theme_first = 11;
    const int c_index_theme_last = 16;

    IStoreController m_store_controller;

    UnityAction m_action_complete;

    public void Init()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        TableInApp[] array_inapp = Singleton<TableManager>.Instance.inapp.array_inapp;
        for (int i = 0, imax = array_inapp.Length; i < imax; i++)
        {
            // Hints and daily missions can be bought again; the rest is bought once.
            bool isConsumable = IsHintData(array_inapp[i]) || (array_inapp[i].index >= c_index_daily_first && array_inapp[i].index <= c_index_daily_last);
            builder.AddProduct(array_inapp[i].id, isConsumable ? ProductType.Consumable : ProductType.NonConsumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Stays set after it runs, so a purchase that sets none runs the last one set.
    /// </summary>
    public void SetActionComplete(UnityAction action_complete)
    {
        m_action_complete = action_complete;
    }

    public void Purchase(string product_id)
    {
        if (m_store_controller == null)
        {
            Debug.LogError("InApp not initialized");
            return;
        }

        Product product = m_store_controller.products.WithID(product_id);
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogError(string.Format("InApp product not available({0})", product_id));
            return;
        }

        m_store_controller.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_store_controller = controller;

        // The shop shows the store's prices.
        TableInApp[] array_inapp = Singleton<TableManager>.Instance.inapp.array_inapp;
        for (int i = 0, imax = array_inapp.Length; i < imax; i++)
        {
            Product product = controller.products.WithID(array_inapp[i].id);
            if (product != null)
            {
                array_inapp[i].localized_price = product.metadata.localizedPriceString;
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError(string.Format("InApp initialize failed({0})", error));
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        TableInApp data = Singleton<TableManager>.Instance.inapp.getInappDataByID(e.purchasedProduct.definition.id);
        if (data == null)
        {
            Debug.LogError(string.Format("InApp unknown product({0})", e.purchasedProduct.definition.id));
            return PurchaseProcessingResult.Complete;
        }

        Singleton<AnalyticsManager>.Instance.SendPurchase(e.purchasedProduct);
        GiveProduct(data);

        if (m_action_complete != null)
        {
            m_action_complete();
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log(string.Format("InApp purchase failed({0}): {1}", product.definition.id, reason));
    }

    void GiveProduct(TableInApp data)
    {
        DataManager data_manager = Singleton<DataManager>.Instance;

        if (IsHintData(data))
        {
            int hint = data.hint + data.benefit_hint;
            Singleton<AnalyticsManager>.Instance.SendGetHint(AnalyticsManager.GET_HINT_PLACE.INAPP, hint);
            // The shop's notice reads how many hints were granted.
            data_manager.uidata.m_reward_hint_count = hint;
            data_manager.AddHintCount(hint);
        }
        else if (data.index == c_index_remove_ad)
        {
            data_manager.SetRemoveAD(true);
        }
        else if (data.index >= c_index_daily_first && data.index <= c_index_daily_last)
        {
            data_manager.daily.OpenDailyByCash(data_manager.daily.m_select_daily_data.type);
            data_manager.SetNoticeType(NOTICE_TYPE.DAILY_MISSION_OPEN);
        }
        else if (data.index >= c_index_mode_first && data.index <= c_index_mode_last)
        {
            data_manager.stage.OpenModeByCash(data_manager.stage.m_select_mode);
            data_manager.SetNoticeType(NOTICE_TYPE.OPEN_MODE_CASH);
        }
        else if (data.index >= c_index_theme_first && data.index <= c_index_theme_last)
        {
            data_manager.stage.OpenThemeByCash(data_manager.stage.m_select_mode, data_manager.stage.m_select_theme_data.index);
            data_manager.SetNoticeType(NOTICE_TYPE.OPEN_THEME);
        }
    }

    bool IsHintData(TableInApp data)
    {
        return data.hint + data.benefit_hint > 0;
    }
}
