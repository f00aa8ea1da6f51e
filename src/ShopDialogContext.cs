/*
 * Shop dialog options: a shop type and a close callback that takes an int.
 */
using System;


public class ShopDialogContext : DialogContext 
{
    public Action<int> closeCallBack;
    public ShopType shopType;

    public ShopDialogContext():base(null){        
    }
}
