/*
 * Preloader for the currency shop popup, adding nothing to Preloader.
 */
using BelmeZa;

public class ShopCurrencyPopupPreloader : Preloader
{
}
