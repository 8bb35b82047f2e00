/*
 * Runs a two-step purchase against remote endpoints. First it sends a check request with the
 * logged-in user's id and token. Only if that succeeds does it send a buy request with the user
 * name, password and order. Both endpoint URIs are built once, when the class is first used.
 */
using UnityEngine;
using ElraNix;
using ElraNix.DataNotConfuser;

public static class AoeKeyToBuySystem
{
    private static System.Uri checkUri = new System.Uri(UrlManager.GetUrl_Vroom_AoeKeyBuy_check());
    private static System.Uri buyUri = new System.Uri(UrlManager.GetUrl_Vroom_AoeKeyBuy_buy());

    public static bool DoBuy(OneKeyOrderData orderData)
    {
        var user_id = LoginUI.userData.data.user_id;
        var user_name = LoginUI.userData.data.user_name;
        var token = LoginUI.userData.data.token;
        var password = LoginUI.userData.data.password;

        Vroom_AoeKeyBuyJsonRequest_check vroom_AoeKeyBuyJsonRequest_Check = Vroom_AoeKeyBuyJsonRequest_check.DoRequestDatas(checkUri, user_id, token, 10000);
        // A response counts as success only when it is non-null and both its parsed and requested
        // flags are set; any other outcome, at either step, makes DoBuy return false.
        if (vroom_AoeKeyBuyJsonRequest_Check != null && vroom_AoeKeyBuyJsonRequest_Check.parsed && vroom_AoeKeyBuyJsonRequest_Check.requested)
        {
            Vroom_AoeKeyBuyJsonRequest_buy vroom_AoeKeyBuyJsonRequest_Buy = Vroom_AoeKeyBuyJsonRequest_buy.DoRequestDatas(buyUri, user_name, password, orderData, 10000);
            if (vroom_AoeKeyBuyJsonRequest_Buy != null && vroom_AoeKeyBuyJsonRequest_Buy.parsed && vroom_AoeKeyBuyJsonRequest_Buy.requested)
            {
                return true;
            }
        }
        return false;
    }
}
