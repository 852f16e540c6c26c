/*
 * Runs the pub round as a heist state. On entry it builds a nested StateStack with one
 * HSBonzoBottle and one HSCollectBottle state per bottle to find, and gives each heist state the
 * scenario and UI. It sets up the cash meter and starts the round timer, then starts the stack and
 * subscribes to the crate. The round is complete when the stack is no longer active; when the
 * timer runs out the stack is completed. The first bottle collected starts the alarm. On exit the
 * listeners are removed and the alarm, timer and background music are stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common.Helper;
using Core.Interfaces.Core.Audio;
using Core.Interfaces.Heist.States;
using Core.Interfaces.Heist.UI.Gold;
using Core.Interfaces.Heist.UI.Timer;
using HeistCore.Data;
using HF06.Scenes;
using HF06.Stage1.Interfaces.Bottle;
using HF06.Stage1.Interfaces.Crate;
using HF06.Stage1.Objects;
using HeistCore.Interfaces.Alarm;
using HeistCore.States;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.SlotTemplate.States;
using Kraken.Core.SlotTemplate.States.DefaultStates;

namespace HF06.Stage1.States
{
  public class HSPubPlay : HeistState, IHFUITimerListener, IHFUITimerCompleteListener, ICrateListener
  {
    public HSPubPlay() : base("HSPubStart")
    {
    }

    private HF06Model _Model;
    private IHFUICashMeter _CashMeter;
    private IHFUITimer _Timer;
    private StateStack _PubStack;
    private ICrate _Crate;

    protected override void OnEnter()
    {
      base.OnEnter();

      _Model = GetModel<HF06Model>();
      _PubStack = new StateStack();

      List<BaseState> states = new List<BaseState>();
      // With BottlesToFind = 3 the list holds six states, alternating bonzo and collect, starting
      // with bonzo.
      for (int i = 0; i < _Model.BottlesToFind; i++)
      {
        states.Add(new HSBonzoBottle());
        states.Add(new HSCollectBottle());
      }

      // Set all the states within the stack
      _PubStack.SetStateList(states);

      _CashMeter = GetUIComponent<IHFUICashMeter>();
      _CashMeter.SetCash(0, _Model.MaxWin);

      _Timer = GetUIComponent<IHFUITimer>();
      _Timer.SetTotalTime(TimeSpan.FromSeconds(_Model.PubTotalSeconds));
      _Timer.RegisterListener(this);
      _Timer.Start();

      // Start the stack once states have been created
      // Before the stack starts, every IHeistState gets its Scenario and HeistUI
      foreach (IHeistState heistState in _PubStack.ActiveStates.OfType<IHeistState>())
      {
        heistState.SetScenario(Scenario);
        heistState.SetHeistUI(HeistUI);
      }

      // The scenario and UI must be set on every state before Start, since the stack may enter its
      // first state during this call.
      _PubStack.Start(null);

      HF06Scene scene = GetScene<HF06Scene>();
      _Crate = scene.Get<ICrate>();
      _Crate.RegisterListener(this);

      _Alarm = scene.Get<IAlarm>();
    }

    public override bool IsComplete()
    {
      // Before OnEnter the stack is null, so null == false yields false and the state does not
      // report complete.
      return _PubStack?.ActiveSystem == false;
    }

    protected override void OnExit()
    {
      base.OnExit();

      _Timer.DeregisterListener(this);
      _Crate.DeregisterListener(this);
      _Alarm.Stop();

      _Timer.Stop();

      // First throws if no sound effect named HF06BackgroundMusic is in the scene.
      GetScene<HF06Scene>().GetObjectsFromScene<GameObject>().OfType<ISoundEffect>().First(a => a.Name == "HF06BackgroundMusic").Stop();
    }


    public void TimerProgressed(TimeSpan currentTime, TimeSpan totalTime)
    {
    }

    public void TimeAdded(TimeSpan timeAdded)
    {
    }

    public void TimeExtended(TimeSpan timeExtended)
    {
    }

    public void TimerCompleted(TimeSpan endTime)
    {
      // Running out of time ends the remaining bottle states at once instead of waiting for each
      // to finish.
      _PubStack.CompleteStack();
    }


    #region ICrateListener


    private IAlarm _Alarm;
    public void BottleCollected(IBottle bottle, int totalBottleCount)
    {
      // Only the first collection starts the alarm; later ones return early while it is still
      // playing.
      if (_Alarm.IsPlaying())
      {
        return;
      }

      _Alarm.Start();
    }


    #endregion

  }
}
