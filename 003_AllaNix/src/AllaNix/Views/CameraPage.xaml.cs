/*
 * Scans a barcode or takes a typed card number, looks up the partner for that card and, when a
 * table is given, charges the table's price to the partner's prepaid and bonus balances; with no
 * table it only shows the balance. Camera detections go through BarcodesDetected and typed numbers
 * through btnCardNumber_Clicked and btnAcceptCardNumber_Clicked, and both reach PartnerDetected.
 * barcodeView.IsDetecting is the gate shared by all handlers: it is turned off before a card is
 * handled and turned back on after each alert, except when the user chooses to exit after a
 * charge. The frame colour marks the state: yellow while working, red when the card is unknown,
 * black when idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Devices;

using AllaNix.ItemsData;
using AllaNix.Methods;
using ZXing.Net.Maui;

namespace AllaNix.Views;

public partial class CameraPage : ContentPage
{
	/// <summary>
	/// Cleared on every detection event and set to the code with only ASCII letters and digits
	/// kept; typed numbers never pass through it.
	/// </summary>
	public string BarcodeText { get; set; }=String.Empty;

	bool edited = true;
	/// <summary>
	/// Stays null when the page is opened without a table, which puts PartnerDetected in
	/// balance-only mode.
	/// </summary>
	private TablesItems table;
	/// <summary>
	/// Raised only when the user picks "continue" after a successful charge, and shown in lbl.
	/// </summary>
	int admittedCount = 0;
	/// <summary>
	/// Card numbers already read on this page instance; an entry is removed only when saving the
	/// payment fails.
	/// </summary>
	List<string> listReadCard = new List<string>();
	/// <summary>
	/// Matches any one character that is not an ASCII letter or digit, so Replace with "" turns
	/// "12-34 5" into "12345".
	/// </summary>
	Regex regex = new Regex("[^a-zA-Z0-9]");
	public CameraPage(TablesItems table)
	{
		InitializeComponent();

		// Several codes may be decoded in one frame, but only the first result is used.
		barcodeView.Options = new ZXing.Net.Maui.BarcodeReaderOptions
		{
			Formats = ZXing.Net.Maui.BarcodeFormats.All,
			AutoRotate = true,
			Multiple = true
		};

		barcodeView.IsDetecting = true;

		if (table != null)
		{
			this.table = table;
		}
	}

	void TorchButton_Clicked(object sender, EventArgs e)
	{
		barcodeView.IsTorchOn = !barcodeView.IsTorchOn;

	}

	protected void BarcodesDetected(object sender, BarcodeDetectionEventArgs e)
	{

		BarcodeText = String.Empty;
		// With Multiple on, e.Results can hold several codes, and only the first is handled.
		var barcode = e.Results?.FirstOrDefault();
		if (barcode != null)
		{
			// Detection events can arrive off the main thread, so the views are changed on it; a
			// code that arrives there after detection has stopped is dropped.
			Dispatcher.Dispatch(() =>
			{
				// Events that were queued before detection stopped find the gate closed here, so
				// one scan starts only one lookup.
				if (!barcodeView.IsDetecting) return;
				barcodeView.IsDetecting = false;

				BarcodeText = regex.Replace(barcode.Value, "");
				frmFocus.BackgroundColor = Color.FromArgb("#FFFF00");
				PartnerDetected(BarcodeText, barcode);
			});
		}
	}


	/// <summary>
	/// The lookup runs first; each later UI step runs on the main thread and is awaited, so the
	/// duplicate answer is known before any charge.
	/// </summary>
	async void  PartnerDetected(string cardNumber, ZXing.Net.Maui.BarcodeResult? res = null)
	{
		var partner = await  MethodExecute.GetPartner(cardNumber);
		if (partner == null)
		{
            await Dispatcher.DispatchAsync(async () =>
			{
				frmFocus.BackgroundColor = Color.FromArgb("#FF0000");
				LongVibration(500);
                await DisplayAlert("Ой", $"Клиент с картой {cardNumber} не найден", "OK");
                
                frmFocus.BackgroundColor = Color.FromArgb("#000000");
				barcodeView.IsDetecting = true;

            });


			return;
		}
		
		// The sum of both balances is what is compared with the table price and shown to the user.
		var balance = partner.BalanceBonuses+ partner.BalancePrePayment;
		if (table != null)
		{
			bool isDoubleClient = false;
			await Dispatcher.DispatchAsync(async () =>
			{
				// A first read is recorded; a repeat asks the user, and "Продолжить" (true) lets
				// the same card be charged again.
				if (listReadCard.Contains(cardNumber))
				{
					LongVibration(2000);
					var result = await DisplayAlert("ПОВТОР", "КАРТА УЖЕ БЫЛА СЧИТАНА. ПРОДОЛЖИТЬ?", "Продолжить", "Отменить",
											   FlowDirection.RightToLeft);
					isDoubleClient = !result;
					if (isDoubleClient)
					{
						// Nothing is charged, so scanning resumes as after every other outcome.
						frmFocus.BackgroundColor = Color.FromArgb("#000000");
						barcodeView.IsDetecting = true;
					}
				}
				else
				{
					listReadCard.Add(cardNumber);
				}
			});

			if (balance < table.Price )
			{
				// When the user declined a repeat, scanning has already resumed, so no second
				// alert is shown.
				if (!isDoubleClient)
				{
					await Dispatcher.DispatchAsync(async () =>
					{
						LongVibration(2000);
						await DisplayAlert("Баланс клиента недостаточен", $"Стоимость {table.Price.ToString("N2")} На балансе {balance.ToString("N2")}", "OK");
						barcodeView.IsDetecting = true;
						frmFocus.BackgroundColor = Color.FromArgb("#000000");


					});
				}
			}
			else if(balance >= table.Price && !isDoubleClient)
			{
				bool saved;
				// Prepaid funds alone cover the price, so only a prepayment of minus the price is
				// sent: price 300 and prepaid 400 give Sum -300 and no bonus entry.
				if (partner.BalancePrePayment >= table.Price )
				{
					PaymentsSend paymentsSend;
					paymentsSend = new PaymentsSend();

					paymentsSend.PrePay = new Prepayments();
					paymentsSend.PrePay.MachineName = DeviceInfo.Name;
					paymentsSend.PrePay.Sum = -table.Price;
					paymentsSend.PrePay.UserID = Settings.CurrentUser.ID;
					paymentsSend.PrePay.PartnerID = partner.ID;
					paymentsSend.PrePay.Transaction = $"[TableID:{table.ID}]";
					paymentsSend.PrePay.Note = "[Table:" + table.DisplayName + "]";
					paymentsSend.PrePay.ObjectID = Settings.CurrentObject.ID;
				
					saved = MethodExecute.SavePayments(paymentsSend);
				}
				else
				{
					PaymentsSend paymentsSend;
					paymentsSend = new PaymentsSend();
					// Otherwise all remaining prepaid funds are spent, and bonus points cover the
					// rest. Example: price 300, prepaid 120, bonus 500 gives prepaid -120 and
					// bonus -180. With zero or negative prepaid, the bonus covers the whole price.
					if (partner.BalancePrePayment > 0)
					{
						paymentsSend.PrePay = new Prepayments();
						paymentsSend.PrePay.MachineName = DeviceInfo.Name;
						paymentsSend.PrePay.UserID = Settings.CurrentUser.ID;
						paymentsSend.PrePay.Sum = -partner.BalancePrePayment;
						paymentsSend.PrePay.PartnerID = partner.ID;
						paymentsSend.PrePay.Transaction = $"[TableID:{table.ID}]";
						paymentsSend.PrePay.Note = "[Table:" + table.DisplayName + "]";
						paymentsSend.PrePay.ObjectID = Settings.CurrentObject.ID;
					}
					paymentsSend.Bonus = new Bonuses();
					paymentsSend.Bonus.Sum = -(table.Price - Math.Max(partner.BalancePrePayment, 0));
					paymentsSend.Bonus.UserID = Settings.CurrentUser.ID;
					paymentsSend.Bonus.PartnerID = partner.ID;
					paymentsSend.Bonus.Transaction = $"[TableID:{table.ID}]";
					paymentsSend.Bonus.Note = "[Table:" + table.DisplayName + "]";
					paymentsSend.Bonus.ObjectID = Settings.CurrentObject.ID;
					saved = MethodExecute.SavePayments(paymentsSend);
				}

				if (!saved)
				{
					// Nothing was charged: the card may be scanned again as a first read.
					await Dispatcher.DispatchAsync(async () =>
					{
						LongVibration(2000);
						await DisplayAlert("Внимание", "Возможно, нет связи с сервером", "ОK");
						listReadCard.Remove(cardNumber);
						barcodeView.IsDetecting = true;
						frmFocus.BackgroundColor = Color.FromArgb("#000000");
					});
					return;
				}

				await Dispatcher.DispatchAsync(async () =>
				{

					LongVibration(500);

					// True means "Продолжить": the count goes up and scanning resumes.
					var result = await DisplayAlert("Успешно", "Продолжить сканирование?", "Продолжить", "Выйти",
												FlowDirection.RightToLeft);
					if (result)
					{
						admittedCount++;
						lbl.Text = $"{admittedCount} человек запущено";

						barcodeView.IsDetecting = true;

						frmFocus.BackgroundColor = Color.FromArgb("#000000");

					}

					else if (result == false)
					{
						// "Выйти" closes this modal page with detection still off.
						await Navigation.PopModalAsync();
					}


				});
			}
		}
		else
		{
			// Without a table nothing is charged; the total and its bonus part are shown, then
			// scanning resumes.
			await Dispatcher.DispatchAsync(async () =>
			{


				LongVibration(500);

				await DisplayAlert("Баланс клиента ", $"Доступно {balance.ToString("N2")} Из них бонусных {partner.BalanceBonuses.ToString("N2")}", "OK");
				frmFocus.BackgroundColor = Color.FromArgb("#000000");
				barcodeView.IsDetecting = true;
				
			});
		}
	}



	/// <summary>
	/// Duration is in milliseconds; callers use 500 for routine results and 2000 for warnings.
	/// </summary>
	void LongVibration(int duration = 2000)
	{
		// Perform the vibration.
		Vibration.Default.Vibrate(duration);
	}

	/// <summary>
	/// Typed numbers skip the regex cleaning; blank input just resumes scanning.
	/// </summary>
	private  void btnAcceptCardNumber_Clicked(object sender, EventArgs e)
	{
		
			popupPartnerDetected.IsOpen = false;
		if (!String.IsNullOrWhiteSpace(tbCardNumber.Text))
			PartnerDetected(tbCardNumber.Text);
		else
			barcodeView.IsDetecting = true;
		
		
	}
	private void Button_Clicked(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Detection stops first so a camera read cannot start a lookup while a number is being typed.
	/// </summary>
	private void btnCardNumber_Clicked(object sender, EventArgs e)
	{
		barcodeView.IsDetecting = false;
		popupPartnerDetected.IsOpen = true;
		tbCardNumber.Text = string.Empty;
	}
}
