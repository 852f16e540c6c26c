using Core.Interfaces;
using Core.Interfaces.Platform.Services;
using Core.Interfaces.Social;
using Core.Interfaces.UI.Components;
using Core.Interfaces.UI.Listeners;
using Core.Interfaces.UI.Popups;
using Core.Interfaces.UI.Popups.Listeners;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Platform.Rating;
using Kraken.Core.SlotTemplate.States.DefaultStates;
using Social.Interfaces.Scenes;
using System;

namespace Social.States
{
 /// <summary>   A gs social. This class cannot be inherited. </summary>
 ///
 /// <seealso cref="Kraken.Core.SlotTemplate.States.DefaultStates.BaseState"/>
 ///
 /// <seealso cref="Core.Interfaces.UI.Popups.Listeners.IPopupDismissedListener"/>
 ///
 /// <seealso cref="Core.Interfaces.UI.Listeners.IButtonListener"/>
 ///
 /// <seealso cref="Core.Interfaces.Social.ISocialState"/>
 public sealed class GSSocial : BaseState, IPopupDismissedListener, IButtonListener, ISocialState
 {
  /// <summary>   The mediator. </summary>
  private IMediator _Mediator;

  /// <summary>   The popup. </summary>
  private ISocialPopup _Popup;

  /// <summary>   Gets a value indicating whether this object is complete. </summary>
  /// <value> True if this object is complete, false if not. </value>
  public bool IsComplete
  {
   // Becomes true once Stop has been called.
   get { return EndState; }
  }


  /// <summary>   Gets or sets a called when [on complete]. </summary>
  /// <value> The called when [on complete]. </value>
  public Action<ISocialState> OnComplete { get; set; }


  /// <summary>
  /// Default constructor.
  /// </summary>
  public GSSocial() : base("GSSocial") { }

  /// <summary>   State gets mediator object.
  /// Accepts a mediator to use and starts the state. </summary>
  ///
  /// <param name="mediator"> The mediator. </param>
  public void Start(IMediator mediator)
  {
   _Mediator = mediator;

   GameStateService.StartState(this);
  }

  /// <summary>   Stop state. </summary>
  public void Stop()
  {
   EndState = true;
  }

  /// <summary>   State entered. </summary>
  protected override void OnEnter()
  {
   base.OnEnter();

   // Display runs before the popup is made visible, so input is cleared and buttons are disabled
   // first.
   _Popup = _Mediator.Create<ISocialPopup>();
   _Popup.Display();
   _Popup.Visible = true;

   _Popup.RegisterListener(this);

   _Popup.FacebookButton.RegisterListener(this);
   _Popup.TwitterButton.RegisterListener(this);
   _Popup.WhatsappButton.RegisterListener(this);
   _Popup.RateButton.RegisterListener(this);

   // The close button's release is not handled here; the popup dismisses itself, and
   // OnPopupDismissed then stops the state.
   _Popup.CloseButton.RegisterListener(this);
  }


  /// <summary>   Executes the popup dismissed action. </summary>
  /// <param name="popup"> The dismissed popup. </param>
  public void OnPopupDismissed(IPopup popup)
  {
   Stop();
  }

  /// <summary>   Executes the button press action. </summary>
  /// <param name="button"> The button pressed. </param>
  public void OnButtonPress(IUIButton button) { }

  /// <summary>   Executes the button release action. </summary>
  /// <param name="button"> The button pressed. </param>
  public void OnButtonRelease(IUIButton button)
  {
   // Pending input is cleared before any share action starts.
   InputManager.ClearInput();

   if(button == _Popup.FacebookButton)
    OnFacebookReleased();
   else if(button == _Popup.TwitterButton)
    OnTwitterReleased();
   else if(button == _Popup.WhatsappButton)
    OnWhatsappReleased();
   else if(button == _Popup.RateButton)
    OnRateReleased();
  }

  /// <summary>
  /// Executes the facebook button released action.
  /// </summary>
  private void OnFacebookReleased()
  {
   _Mediator.GetService<ISocialService>().PostToFacebook(LanguageManager.GetString("FacebookShare"), (success) => { });
  }


  /// <summary>   Executes the twitter button released action. </summary>
  private void OnTwitterReleased()
  {
   // Low-performance devices get the lite link. The localized text must hold a {0} placeholder for
   // it.
   string url = Kraken.Core.Platform.PalGateway.ActivePal.PerformanceIndex == Kraken.Core.Platform.Pals.BasePal.PlatformPerformanceIndex.LOW ? "https://share.example/lite" : @"https://share.example/full";
   _Mediator.GetService<ISocialService>().SendTweet(string.Format(LanguageManager.GetString("TwitterShare"), url), (success) => { });
  }


  /// <summary>   Executes the whatsapp button released action. </summary>
  private void OnWhatsappReleased()
  {
   string url = Kraken.Core.Platform.PalGateway.ActivePal.PerformanceIndex == Kraken.Core.Platform.Pals.BasePal.PlatformPerformanceIndex.LOW ? "https://share.example/lite" : @"https://share.example/full";
   _Mediator.GetService<ISocialService>().ShareToWhatsapp(string.Format(LanguageManager.GetString("WhatsappShare"), url), (success) => { });
  }


  /// <summary>   Executes the rate button released action. </summary>
  private void OnRateReleased()
  {
   RatingManager.Instance.RateApp();
  }

  /// <summary>   State exited. </summary>
  protected override void OnExit()
  {
   // Every listener is removed before the popup is disposed.
   base.OnExit();

   _Popup.DeregisterListener(this);

   _Popup.FacebookButton.DeregisterListener(this);
   _Popup.TwitterButton.DeregisterListener(this);
   _Popup.WhatsappButton.DeregisterListener(this);
   _Popup.RateButton.DeregisterListener(this);

   _Popup.CloseButton.DeregisterListener(this);

   _Popup.Dispose();

   // Cleared after invoking so the completion callback fires at most once.
   OnComplete?.Invoke(this);
   OnComplete = null;
  }
 }
}
