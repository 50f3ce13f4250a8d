/*
 * The parts of the platform the game runs on: backend, analytics, payment, ad providers, user
 * settings, share targets and promotions. Game creates one in Awake and calls Init, which creates
 * the parts; Update is called every frame.
 */
using System;
using System.Collections.Generic;

public abstract class PlatformSupport {
	public BackendSupport backend;
	public AnalyticsSupport analytics;
	public PaymentManager payment = new PaymentManager();
	public List<AdSupport> adProviders = new List<AdSupport>();
	public List<UserSetting> settings = new List<UserSetting>();
	public List<SocialConnectType> shares = new List<SocialConnectType>();
	public IEnumerable<PromoDef> promos = new List<PromoDef>();

	public abstract void Init();
	public abstract void Update();
	public abstract void UpdatePlatformSettings();
	public abstract void RateApp(Action<bool> onDone);
	public abstract void ScheduleNotification(int seconds, string titleId, string textId);
}
