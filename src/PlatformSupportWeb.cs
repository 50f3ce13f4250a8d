/*
 * The web build's platform (TargetCustomer.SelriNex_Web): a GameSparks backend with device, e-mail
 * and Facebook sign-in, GameSparks analytics, SelriNex ads and the store's billing. Sharing and the
 * promotions go through Facebook; the web has no user settings, app rating or notifications.
 */
using System;
using System.Collections.Generic;

public class PlatformSupportWeb : PlatformSupport {

	public override void Init() {
		backend = new BackendSupportGS();
		backend.RegisterSocialConnect(SocialConnectType.GSDEVICE, new SocialConnectGSDevice());
		backend.RegisterSocialConnect(SocialConnectType.GAMESPARKS, new SocialConnectGS());
		backend.RegisterSocialConnect(SocialConnectType.FACEBOOK, new SocialConnectFB());
		analytics = new AnalyticsSupportGS();
		adProviders.Add(new AdSupportSelriNex());
		payment.Add(new PaymentSupportStore());
		payment.Init();
		shares.Add(SocialConnectType.FACEBOOK);
		promos = new PromoDef[] {
			new PromoDef { id = "like", currency = CreditsType.Coins, amount = 500, type = PromoType.Like, freq = PromoFrequency.Daily, social = SocialConnectType.FACEBOOK },
			new PromoDef { id = "invite", currency = CreditsType.Dryers, amount = 5, type = PromoType.Invite, freq = PromoFrequency.Once, social = SocialConnectType.FACEBOOK },
		};
	}

	public override void Update() {
	}

	public override void UpdatePlatformSettings() {
		backend.UpdateUserSettings();
	}

	public override void RateApp(Action<bool> onDone) {
		onDone(false);
	}

	public override void ScheduleNotification(int seconds, string titleId, string textId) {
	}
}
