/*
 * Runs a pie-shaped gamble over a fixed ascending cash ladder: the stake sits at one ladder level
 * and the gamble amount one to nine levels higher, and the pie's fill comes from the
 * stake-to-gamble ratio. Subclasses supply the sprites, textures, buttons, Z depths and text
 * containers through the abstract members, which the constructor calls. StartGamble must run first
 * to seed the amounts and levels. IncreaseGamble, DecreaseGamble, SaveMoney and SwapColours then
 * change the amounts or colour and redraw the pie. SpinArrow picks a landing angle for an outcome
 * given by the caller, and Update animates the arrow there, applies the result, raises
 * OnSpinComplete and sets the buttons.
 */
using System;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Primitives;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Assets;
using Kraken.Core.Platform;
using OpenTK;


namespace Kraken.Core.GameLogic.Gambles
{
	public abstract class PieGambleScene : Scene
	{
		#region Constants

		/// <summary>
		/// Rate applied to the remaining angle in the final turn of a spin; with 1 radian left and
		/// a 1/60 s frame, this term gives 1 × 4 / 60 ≈ 0.067 radians.
		/// </summary>
		private const float INTERPOLATION_SPEED = 4;
		/// <summary>
		/// Radians per second added on top of the proportional step in the final turn; at 1/60 s it
		/// adds 0.004 radians, so the step stays above zero near the target.
		/// </summary>
		private const float CONSTANT_LINEAR_INTERP = 0.24f;
		/// <summary>
		/// Acceleration added to _SpinUpVelocity per second of elapsed time while more than a full
		/// turn remains.
		/// </summary>
		private const float SPIN_UP_CONST_VEL = 0.9f;
		/// <summary>
		/// Largest rotation, in radians, that the arrow may advance in one Update call in either
		/// phase.
		/// </summary>
		private const float MAX_VELOCITY = 0.28f;
		/// <summary>
		/// Greatest number of ladder steps the gamble level may sit above the stake level; from
		/// stake level 5 (100) the gamble can reach level 14 (800).
		/// </summary>
		private const int MAX_CASH_LEVEL = 9; //needs to be 9 to allow for 1000 / 500 / ETC as an option at all times.
		/// <summary>
		/// Resting rotation of the arrow, and the margin SpinArrow keeps from each edge of the
		/// landing arc.
		/// </summary>
		private const float ARROW_OFFSET = 0.021991149f;

		#endregion

		#region Fields

		/// <summary>
		/// Ascending cash ladder indexed by _StakeCashLevel and _GambleCashLevel; entries are
		/// compared as int, and the top entry still fits in an int.
		/// </summary>
		private readonly int[] _CashLevels = {
			10,
			20,
			40,
			60,
			80,
			100,
			150,
			200,
			250,
			300,
			400,
			500,
			600,
			700,
			800,
			1000,
			1200,
			1500,
			2000,
			2500,
			3000,
			4000,
			5000,
			7500,
			10000,
			15000,
			20000,
			30000,
			40000,
			50000,
			60000,
			70000,
			80000,
			90000,
			100000,
			200000,
			300000,
			400000,
			500000,
			600000,
			700000,
			800000,
			900000,
			1000000,
			2000000,
			3000000,
			4000000,
			5000000,
			6000000,
			7000000,
			8000000,
			9000000,
			10000000,
			20000000,
			30000000,
			40000000,
			50000000,
			60000000,
			70000000,
			80000000,
			90000000,
			100000000,
			200000000,
			300000000,
			400000000,
			500000000,
			600000000,
			700000000,
			800000000,
			900000000,
			1000000000
		};

		protected Sprite _Background;
		protected Texture _BlackLose;
		protected Sprite _BlackText;
		protected Texture _BlackWin;
		protected Currency _CollectAmount;
		protected TextPrinter _CollectAmountText;
		private bool _FlashingCollect;
		private bool _FlashingSaved;
		protected Currency _GambleAmount;
		protected TextPrinter _GambleAmountText;
		/// <summary>
		/// Ladder index of the gamble amount; DecreaseGamble and CanPressMinus keep it above
		/// _StakeCashLevel.
		/// </summary>
		protected int _GambleCashLevel;
		protected bool _IsBlackSelected;
		private TimeSpan _Lifetime;
		/// <summary>
		/// Ceiling on the gamble amount; after a win or a save it becomes GetMaxWin minus the saved
		/// amount.
		/// </summary>
		private Currency _MaxGamble;
		protected Sprite _Overlay;
		/// <summary>
		/// Picks where inside the chosen arc the arrow lands.
		/// </summary>
		private readonly Random _Rand = new Random();
		protected Texture _RedLose;
		protected Sprite _RedText;
		protected Texture _RedWin;
		protected Currency _SavedAmount;
		protected TextPrinter _SavedAmountText;
		protected Sprite _Spinner;
		/// <summary>
		/// Absolute target angle for the arrow; it keeps growing across spins rather than wrapping,
		/// and Update measures the remaining turn against it.
		/// </summary>
		protected float _SpinnerTargetRotation;
		protected bool _SpinningToAWin;
		protected float _SpinUpVelocity;
		protected Currency _StakeAmount;
		protected TextPrinter _StakeAmountText;
		/// <summary>
		/// Reset sets this to the first entry at or above the stake, while GetStakeCashLevel
		/// returns the last entry at or below a value; the two agree when the stake is a ladder
		/// value.
		/// </summary>
		protected int _StakeCashLevel;
		protected int _ZOverlay;

		protected int _ZPie;
		protected int _ZSpinner;
		protected int _ZText;
		public Button CollectButton;
		public Button SwapButton;
		public Button GambleButton;
		public Button NegativeButton;
		public Button PlusButton;
		public Button SaveButton;

		#region Layout Sprites and Strings

		protected abstract Button CreatePlusButton();
		protected abstract Button CreateNegativeButton();
		protected abstract Button CreateCollectButton();
		protected abstract Button CreateGambleButton();
		protected abstract Button CreateSaveButton();
		protected abstract Button CreateSwapButton();
		protected abstract int CreateGamblePieZ();
		protected abstract float GetPieRadius();
		protected abstract int CreateGambleOverlayZ();
		protected abstract int CreateGambleSpinnerZ();
		protected abstract int CreateTextZ();
		protected abstract void Init();
		protected abstract void LoadContent();
		protected abstract Texture CreateTextureRedLose();
		protected abstract Texture CreateTextureRedWin();
		protected abstract Texture CreateTextureBlackLose();
		protected abstract Texture CreateTextureBlackWin();
		protected abstract string GetCollectAmountTextContainerName();
		protected abstract string GetGambleAmountTextContainerName();
		protected abstract string GetSavedAmountTextContainerName();
		protected abstract string GetStakeAmountTextContainerName();
		public abstract Currency GetMaxWin();

		#endregion

		#region Layout Rules

		protected abstract string GetGambleFontName();
		protected abstract Sprite GetRedTextSprite();
		protected abstract Sprite GetBlackTextSprite();
		protected abstract Sprite GetSpinnerSprite();
		protected abstract Sprite GetOverlaySprite();
		protected abstract Sprite GetBackgroundGraphic();

		#endregion

		#endregion

		/// <summary>
		/// The abstract members are called from this base constructor, so in a subclass their
		/// overrides run before that subclass's own constructor body and cannot rely on anything it
		/// sets. LoadContent runs before every other factory call, and Init runs last, after the
		/// buttons, pie, text printers and spinner exist.
		/// </summary>
		protected PieGambleScene(string sceneXMLName) : base(sceneXMLName, true, false)
		{
			LoadContent();

			_ZText = CreateTextZ();
			_ZSpinner = CreateGambleSpinnerZ();
			_ZOverlay = CreateGambleOverlayZ();
			_ZPie = CreateGamblePieZ();

			_Background = GetBackgroundGraphic();
			_Overlay = GetOverlaySprite();
			_RedText = GetRedTextSprite();
			_BlackText = GetBlackTextSprite();
			_RedLose = CreateTextureRedLose();
			_RedWin = CreateTextureRedWin();
			_BlackLose = CreateTextureBlackLose();
			_BlackWin = CreateTextureBlackWin();

			PlusButton = CreatePlusButton();
			PlusButton.Visible = true;
			AddObjectToScene(PlusButton, PlusButton.Name);

			NegativeButton = CreateNegativeButton();
			NegativeButton.Visible = true;
			AddObjectToScene(NegativeButton, NegativeButton.Name);

			CollectButton = CreateCollectButton();
			CollectButton.Visible = true;
			AddObjectToScene(CollectButton, CollectButton.Name);

			GambleButton = CreateGambleButton();
			GambleButton.Visible = true;
			AddObjectToScene(GambleButton, GambleButton.Name);

			SaveButton = CreateSaveButton();
			SaveButton.Visible = true;
			AddObjectToScene(SaveButton, SaveButton.Name);

			SwapButton = CreateSwapButton();
			SwapButton.Visible = true;
			AddObjectToScene(SwapButton, SwapButton.Name);

			_IsBlackSelected = true;

			// The radius comes from the subclass; the fill is set later by
			// UpdatePieToReflectRatio.
			Pie = new Pie("PieGamblePie", GetPieRadius());
			AddObjectToScene(Pie, Pie.Name);

			_CollectAmountText = new TextPrinter(_ZText, GetGambleFontName(), "PieGamble.CollectAmountText")
			{
				Visible = true,
				TextContainer = Container.GetContainerByName(GetCollectAmountTextContainerName()),
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.CENTER
			};
			AddObjectToScene(_CollectAmountText, _CollectAmountText.Name);

			_GambleAmountText = new TextPrinter(_ZText, GetGambleFontName(), "PieGamble.GambleAmountText")
			{
				TextContainer = Container.GetContainerByName(GetGambleAmountTextContainerName()),
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.CENTER,
				Visible = true
			};
			AddObjectToScene(_GambleAmountText, _GambleAmountText.Name);

			_SavedAmountText = new TextPrinter(_ZText, GetGambleFontName(), "PieGamble.SavedAmountText")
			{
				TextContainer = Container.GetContainerByName(GetSavedAmountTextContainerName()),
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.CENTER,
				Visible = true
			};
			AddObjectToScene(_SavedAmountText, _SavedAmountText.Name);

			_StakeAmountText = new TextPrinter(_ZText, GetGambleFontName(), "PieGamble.StakeAmountText")
			{
				TextContainer = Container.GetContainerByName(GetStakeAmountTextContainerName()),
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.CENTER,
				Visible = true
			};
			AddObjectToScene(_StakeAmountText, _StakeAmountText.Name);

			_Spinner = GetSpinnerSprite();
			_MaxGamble = GetMaxWin();

			_Overlay.SetZ(_ZOverlay);
			_Spinner.SetZ(_ZSpinner);
			_RedText.SetZ(_ZText);
			_BlackText.SetZ(_ZText);
			Pie.SetZ(_ZPie);
			Pie.Colour = Colour.Black;

			// The arrow pivots on the centre of the swap button's lit sprite, given relative to
			// the spinner's own position.
			_Spinner.RotationOrigin = new Vector2((SwapButton.X + SwapButton.GetSprite(Button.ButtonSprites.LIT).Width/2) - _Spinner.X,
				(SwapButton.Y + SwapButton.GetSprite(Button.ButtonSprites.LIT).Height/2) - _Spinner.Y);
			_Spinner.Rotation = ARROW_OFFSET;

			Init();
		}

		public Pie Pie { get; }

		/// <summary>
		/// True from SpinArrow until Update lands the arrow and settles the result.
		/// </summary>
		public bool IsSpinning { get; private set; }

		/// <summary>
		/// Removes all dependancy on the Kraken resource system
		/// </summary>
		public override void Dispose()
		{
			_BlackLose = null;
			_BlackWin = null;
			_RedLose = null;
			_RedWin = null;

			base.Dispose();

			_Background = null;
			_BlackText = null;
			_CollectAmountText = null;
			CollectButton = null;
			_GambleAmountText = null;
			NegativeButton = null;
			_Overlay = null;
			PlusButton = null;
			_RedText = null;
			SaveButton = null;
			_SavedAmountText = null;
			_Spinner = null;
			_StakeAmountText = null;
			SwapButton = null;
		}

		/// <summary>
		/// Raised from Update with the outcome and _CollectAmount after the stake and gamble
		/// amounts are updated, but before IsSpinning is cleared and the buttons are set, so
		/// handlers still see IsSpinning true and any button states they set are overwritten.
		/// </summary>
		public event SpinComplete OnSpinComplete;

		/// <summary>
		/// Shows or hides the four amount printers along with the scene; the null checks let this
		/// run before they are created or after Dispose has cleared them.
		/// </summary>
		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				base.Visible = value;

				if (_CollectAmountText != null)
				{
					_CollectAmountText.Visible = value;
				}

				if (_GambleAmountText != null)
				{
					_GambleAmountText.Visible = value;
				}

				if (_SavedAmountText != null)
				{
					_SavedAmountText.Visible = value;
				}

				if (_StakeAmountText != null)
				{
					_StakeAmountText.Visible = value;
				}
			}
		}

		public delegate void SpinComplete(bool win, Currency totalWinnings);

		public virtual Currency GetCurrentStake()
		{
			return _StakeAmount;
		}

		public virtual Currency GetCurrentGambleAmount()
		{
			return _GambleAmount;
		}

		/// <summary>
		/// Returns the amount last passed to SetCollected.
		/// </summary>
		public virtual Currency GetFinalGambleAmount()
		{
			return _CollectAmount;
		}

        public virtual Currency GetSaveAmount()
        {
            return _SavedAmount;
        }

		/// <summary>
		/// Reset clears the saved amount and places the ladder around the new stake, so the collect
		/// amount set here equals the stake alone.
		/// </summary>
		public virtual void StartGamble(Currency startingAmmount)
		{
			_StakeAmount = startingAmmount;

			Reset();
			SetCollected(_SavedAmount + _StakeAmount);
			SetButtonState(SaveButton, Button.ButtonState.ON);
			SetButtonState(CollectButton, Button.ButtonState.ON);
			SetButtonState(GambleButton, Button.ButtonState.FLASHING);
		}

		/// <summary>
		/// Finds the first ladder entry at or above the stake: a stake of 45 stops at index 3 (60),
		/// and the gamble starts one step higher at 80, capped by GetMaxWin.
		/// </summary>
		private void Reset()
		{
			_SavedAmount = (Currency)0;
			SetCollected((Currency)0);
			_Lifetime = new TimeSpan();
			_StakeCashLevel = 0;

			while (_CashLevels[_StakeCashLevel] < (int) _StakeAmount)
			{
				_StakeCashLevel++;
			}

			_GambleCashLevel = _StakeCashLevel + 1;

			_MaxGamble = GetMaxWin();

			_GambleAmount = (Currency)Math.Min(_CashLevels[_GambleCashLevel], (int) _MaxGamble);

			// The arrow goes back to its resting angle, so the next spin starts from ARROW_OFFSET.
			_Spinner.Rotation = ARROW_OFFSET;

			SetButtonState(SaveButton, Button.ButtonState.ON);
			SetButtonState(CollectButton, Button.ButtonState.ON);
			SetButtonState(GambleButton, Button.ButtonState.FLASHING);

			UpdatePieToReflectRatio();
		}

		/// <summary>
		/// Refreshes the gamble, saved and stake printers on every call; the collect text changes
		/// only through SetCollected. While spinning, each call advances the arrow one step and, on
		/// arrival, settles the outcome.
		/// </summary>
		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			//update the text printers
			_Lifetime += timeSinceLastUpdate;

			_GambleAmountText.Text = _GambleAmount.ToString(GameCore.GetActiveCurrencyType());
			_SavedAmountText.Text = _SavedAmount.ToString(GameCore.GetActiveCurrencyType());
			_StakeAmountText.Text = _StakeAmount.ToString(GameCore.GetActiveCurrencyType());

			if (IsSpinning)
			{
				// SpinArrow always sets the target more than a full turn ahead, so every spin
				// begins in the spin-up branch.
				var theRotationLeftToDo = _SpinnerTargetRotation - _Spinner.Rotation;

				if (theRotationLeftToDo > Math.PI * 2) //more than one go round. Spin up to full spped
				{
					// Speed builds with elapsed time, but the step is applied once per call and
					// capped: after 0.5 s of spin-up the velocity is 0.45, so the step is held at
					// 0.28 radians.
					_SpinUpVelocity += SPIN_UP_CONST_VEL*(float) timeSinceLastUpdate.TotalSeconds;

					var theSpinValue = _SpinUpVelocity;

					if (theSpinValue > MAX_VELOCITY)
					{
						theSpinValue = MAX_VELOCITY;
					}


					_Spinner.Rotation = _Spinner.Rotation + theSpinValue;
				}
				else if (theRotationLeftToDo > 0.001) //last go round - Slow this bugger down son
				{
					// The step shrinks with the remaining angle: with 1 radian left and 1/60 s
					// elapsed, it is 1 × 4 / 60 + 0.24 / 60 ≈ 0.071 radians.
					var theSpinValue = theRotationLeftToDo*INTERPOLATION_SPEED*(float) timeSinceLastUpdate.TotalSeconds;

					theSpinValue += CONSTANT_LINEAR_INTERP*(float) timeSinceLastUpdate.TotalSeconds;
					//Add a little constant so it doesnt slow into infinity.

					if (theSpinValue > MAX_VELOCITY) //limit to max speed as safety
					{
						theSpinValue = MAX_VELOCITY;
					}

					_Spinner.Rotation = _Spinner.Rotation + theSpinValue;
				}
				else //were done here
				{
					// Snapping closes the last gap under 0.001 radians, so the arrow rests exactly
					// on the chosen angle.
					_Spinner.Rotation = _SpinnerTargetRotation;

                    // A win turns the gamble amount into the new stake, and the headroom under
                    // GetMaxWin shrinks by what has been saved.
                    if (_SpinningToAWin)
					{
						_StakeAmount = _GambleAmount;

						SetCollected(_SavedAmount + _StakeAmount);

						PalGateway.ActivePal.GambleBankWin(_StakeAmount);

						_MaxGamble = GetMaxWin() - _SavedAmount;

						// At or above the maximum win the ladder is not advanced, and the button
						// states below turn everything off.
						if (_CollectAmount < GetMaxWin())
						{
							// New levels come from the won amount: a win of 100 gives stake level
							// 5 (100) and gamble level 6 (150), capped by _MaxGamble.
							_StakeCashLevel = GetStakeCashLevel(_StakeAmount);
							_GambleCashLevel = GetGambleCashLevel(_StakeAmount);

							if (_GambleCashLevel == _CashLevels.Length)
							{
								_GambleAmount = _MaxGamble;
							}
							else
							{
								_GambleAmount = (Currency)Math.Min(_CashLevels[_GambleCashLevel], (int) _MaxGamble);
							}

							UpdatePieToReflectRatio();
						}
					}
					else
					{
						// A loss clears the stake and gamble amounts; the collect amount is left
						// as last set.
						_GambleAmount = (Currency)0;
						_StakeAmount = (Currency)0;
					}

					if ( OnSpinComplete != null )
					{
						OnSpinComplete( _SpinningToAWin, _CollectAmount );
					}

					IsSpinning = false;
					// Save, collect and gamble stay usable only after a win that is still under
					// the maximum; a loss, or reaching the cap, switches them off.
					SetButtonState(SaveButton, _SpinningToAWin && _CollectAmount < GetMaxWin() ? Button.ButtonState.ON : Button.ButtonState.OFF);
					SetButtonState(CollectButton, _SpinningToAWin && _CollectAmount < GetMaxWin() ? Button.ButtonState.ON : Button.ButtonState.OFF);
					SetButtonState(GambleButton, _SpinningToAWin && _CollectAmount < GetMaxWin() ? Button.ButtonState.FLASHING : Button.ButtonState.OFF);
				}
			}
		}

		public virtual void SetButtonState(Button button, Button.ButtonState state)
		{
			button.State = state;
		}

		/// <summary>
		/// Banks the stake and then only chooses where to land; the outcome comes from the caller.
		/// The target first completes the current turn and then adds one whole turn, so rotation
		/// 1.0 gives 1.0 + (2π − 1.0) + 2π = 4π before the arc offset. An arc of FillPercentage ×
		/// 2π measured from that point is used for a black win or a red loss, and the rest of the
		/// turn for the other cases. Each arc is shortened by twice ARROW_OFFSET and entered
		/// ARROW_OFFSET in, which leaves that margin at both ends.
		/// </summary>
		public virtual void SpinArrow(bool toWin)
		{
			PalGateway.ActivePal.GambleBankStake(_StakeAmount);

			var theCurrentRotation = _Spinner.Rotation;
			var theRotationLeft = (float) (Math.PI*2 - theCurrentRotation%(Math.PI*2));
			var theFinalAngle = theCurrentRotation + theRotationLeft + (float) Math.PI*2;
			var theWinArm = Pie.FillPercentage*MathHelper.TwoPi;
			var theLoseArm = MathHelper.TwoPi - theWinArm;
			float theOffset;

			if ((_IsBlackSelected && toWin) || (!_IsBlackSelected && !toWin))
			{
				theFinalAngle += ARROW_OFFSET;
				theWinArm = theWinArm - 0.043982297f;

				theOffset = (float) (_Rand.NextDouble()*theWinArm);
			}
			else
			{
				theFinalAngle += theWinArm;
				theFinalAngle += ARROW_OFFSET;
				theLoseArm = theLoseArm - 0.043982297f;

				theOffset = (float) (_Rand.NextDouble()*theLoseArm);
			}

			theFinalAngle += theOffset;

			_SpinnerTargetRotation = theFinalAngle;
			_SpinningToAWin = toWin;
			IsSpinning = true;
			_SpinUpVelocity = 0;
		}

		/// <summary>
		/// Moves the gamble one ladder step up, no further than MAX_CASH_LEVEL above the stake. The
		/// amount is still capped by _MaxGamble, so the level can rise while the amount stays the
		/// same; CanPressPlus also checks the amount for that reason.
		/// </summary>
		public virtual void IncreaseGamble()
		{
			if (_GambleCashLevel < (_StakeCashLevel + MAX_CASH_LEVEL))
			{
				_GambleCashLevel = _GambleCashLevel + 1;
			}

			_GambleAmount = (Currency)Math.Min(_CashLevels[_GambleCashLevel], (int) _MaxGamble);

			SetCollected(_SavedAmount + _StakeAmount);
			UpdatePieToReflectRatio();
		}

		/// <summary>
		/// The amount and pie are recomputed even when the level does not move.
		/// </summary>
		public virtual void DecreaseGamble()
		{
			if (_GambleCashLevel > 0)
			{
				if (_GambleCashLevel > (_StakeCashLevel + 1)) //can't drop below the current stake
				{
					_GambleCashLevel = _GambleCashLevel - 1;
				}
			}

			_GambleAmount = (Currency)Math.Min(_CashLevels[_GambleCashLevel], (int) _MaxGamble);

			SetCollected(_SavedAmount + _StakeAmount);
			UpdatePieToReflectRatio();
		}

		/// <summary>
		/// Returns the index of the largest ladder entry not above val: 100 and 120 both give 5
		/// (100). Values under 10 give 0, and so does a value above every entry.
		/// </summary>
		public int GetStakeCashLevel(Currency val)
		{
			for (var i = 0; i < _CashLevels.Length; i++)
			{
				if ((Currency)_CashLevels[i] > val)
				{
					return Math.Max(0, i - 1);
				}
			}

			return 0;
		}

		/// <summary>
		/// Returns the index of the first ladder entry strictly above val, so 100 gives 6 (150). It
		/// returns 0 both for values at or above the top entry and for values under 10.
		/// </summary>
		public int GetGambleCashLevel(Currency val)
		{
			for (var i = 0; i < _CashLevels.Length; i++)
			{
				if ((Currency)_CashLevels[i] > val)
				{
					return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// Both checks are needed: the level may not pass MAX_CASH_LEVEL above the stake, and the
		/// amount may not already sit at _MaxGamble.
		/// </summary>
		public virtual bool CanPressPlus()
		{
			return (_GambleCashLevel < (_StakeCashLevel + MAX_CASH_LEVEL) && _GambleAmount < _MaxGamble);
		}

		public virtual bool CanPressMinus()
		{
			return _GambleCashLevel > (_StakeCashLevel + 1);
		}

		/// <summary>
		/// Saving is offered only when the stake is above the lowest ladder entry, although
		/// SaveMoney still handles level 0 by saving everything.
		/// </summary>
		public virtual bool CanSaveMoney()
		{
			return _StakeCashLevel > 0;
		}

		/// <summary>
		/// Moves one ladder step of the stake into the saved pot. For example, a stake of 100
		/// (level 5) drops to 80 and saved grows by 20; the stake level becomes 4, and the gamble
		/// resets to the next step, 100, capped by the new _MaxGamble. Returns false when the stake
		/// was already at level 0 and has been saved whole.
		/// </summary>
		public virtual bool SaveMoney()
		{
			if (_StakeCashLevel == 0)//dirty the stake is all so use the last value
			{
				var theMoneyToSave = _StakeAmount;

				_StakeAmount = (Currency)0;

				_SavedAmount = _SavedAmount + theMoneyToSave;

				_GambleAmount = (Currency)0;

				return false; //gambles over
			}


			var theLastStakeAmount = _StakeAmount;

			_StakeCashLevel = Math.Max(_StakeCashLevel - 1, 0);

			_StakeAmount = (Currency)Math.Min(_CashLevels[_StakeCashLevel], (int) _MaxGamble);

			// The difference is taken after capping, so only what the stake actually lost is
			// saved.
			_SavedAmount = _SavedAmount + (theLastStakeAmount - _StakeAmount);

			_StakeCashLevel = GetStakeCashLevel(_StakeAmount);
			_GambleCashLevel = GetGambleCashLevel(_StakeAmount);

			_MaxGamble = GetMaxWin() - _SavedAmount;

			_GambleAmount = (Currency)Math.Min(_CashLevels[_GambleCashLevel], (int) _MaxGamble);

			UpdatePieToReflectRatio();

			return true;
		}

		/// <summary>
		/// Red's fill is stake divided by gamble amount, and black's is its complement, so stake 60
		/// against 80 fills 0.75 for red and 0.25 for black. SpinArrow reads the fill back to size
		/// its landing arcs, so this must run whenever either amount or the colour changes.
		/// </summary>
		public virtual void UpdatePieToReflectRatio()
		{
			if (_IsBlackSelected)
			{
				var theBlackPercentage = 1 - (float) (long) _StakeAmount/(float) (long) _GambleAmount;

				Pie.SetFillPercentage(theBlackPercentage);
			}
			else
			{
				var theRedPercentage = (float) (long) _StakeAmount/(float) (long) _GambleAmount;

				Pie.SetFillPercentage(theRedPercentage);
			}
		}

		/// <summary>
		/// Shows the win texture on the chosen colour's label and the lose texture on the other,
		/// then redraws the pie, whose fill switches to its complement.
		/// </summary>
		public virtual void SwapColours()
		{
			_IsBlackSelected = !_IsBlackSelected;

			SwapButton.State = _IsBlackSelected ? Button.ButtonState.ON : Button.ButtonState.OFF;

			_RedText.Texture = _IsBlackSelected ? _RedLose : _RedWin;
			_BlackText.Texture = _IsBlackSelected ? _BlackWin : _BlackLose;

			UpdatePieToReflectRatio();
		}

		/// <summary>
		/// Sets both values without touching the levels, the collect amount or the pie.
		/// </summary>
		internal void SetStakeAndSaved(Currency currency)
		{
			_StakeAmount = currency;
			_SavedAmount = currency;
		}

		/// <summary>
		/// Pass updateText as false to store the value without changing the collect text printer.
		/// </summary>
		internal void SetCollected(Currency currency, bool updateText = true)
		{
			_CollectAmount = currency;

            if (updateText)
			    _CollectAmountText.Text = _CollectAmount.ToString( GameCore.GetActiveCurrencyType() );
		}
	}
}
