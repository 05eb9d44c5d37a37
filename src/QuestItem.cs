/*
 * Displays one quest row. It tracks a quest dependency and that quest's first incomplete child
 * level, draws the level's title, progress and reward, and switches the claim button among claim,
 * in-progress, done and video-ad looks. Initialize calls Deinit to drop the previous
 * subscriptions, subscribes to the quest's achieved event, then calls ShowQuest. ShowQuest calls
 * FindCurrentLevel, which subscribes to the chosen level's events before ShowLevel redraws it.
 * Later achieved and progress events call back into ShowQuest or ShowLevel. Claiming runs
 * CollectRoutine, which animates the banner, grants the rewards, marks them claimed and then moves
 * to the next level.
 */
using System.Collections;
using System.Linq;
using PELNEZA;
using PELNEZA.Translation;
using Engine.DependencyTree;
using IXBERO.Core;
using LanvoRix;
using Tweening;
using UnityEngine;
using UnityEngine.UI;

public class QuestItem : MonoBehaviour
{
    [SerializeField] LocalizedText _description = default;
    [SerializeField] LocalizedText _rewardLabel = default;
    [SerializeField] Image _questTypeIcon = default;
    [SerializeField] Image _questDoneIcon = default;
    [SerializeField] Text _progressLabel = default;
    [SerializeField] Slider _progressBar = default;
    [SerializeField] Image _progressBarFill = default;
    [SerializeField] GameObject _rewardContainer = default;
    [SerializeField] Image _goldIcon = default;
    [SerializeField] Image _xpIcon = default;
    [SerializeField] Image _cashIcon = default;
    [SerializeField] InteractableButton _claimRewardButton = default;
    [SerializeField] LocalizedText _claimRewardButtonText = default;
    [SerializeField] Image _claimRewardBanner = default;
    [SerializeField] Text _claimRewardBannerText = default;
    [SerializeField] CurrencyAnimationSource _currencyAnimationSource = default;
    [SerializeField] Tweener _bannerTweener = default;
    [SerializeField] ParticleSystem _bannerParticles = default;
    [SerializeField] Tweener _textTweener = default;
    
    /// <summary>
    /// Quest being shown. Its AchievedChangedEvent carries OnAchievedChanged while this field is
    /// set, and Deinit removes it.
    /// </summary>
    Dependency _quest;
    /// <summary>
    /// First incomplete child of _quest, chosen by FindCurrentLevel, with achieved and progress
    /// handlers attached while set. Null when every child is complete or no quest is set.
    /// </summary>
    Dependency _level;

    void Awake()
    {
        _currencyAnimationSource.Init(this);
    }

    public void Initialize(Dependency quest)
    {
        // Removes the handlers left from any quest shown earlier and nulls both fields, so a
        // reused item stops redrawing for the old quest and level.
        Deinit();

        _quest = quest;

        if (_quest != null)
        {
            _quest.AchievedChangedEvent += OnAchievedChanged;
        }
        
        ShowQuest();

        // The handler is called once right away, so the button matches the ad manager's current
        // readiness without waiting for the next availability change.
        if (IsVideoQuest)
        {
            QuestVideoAdsManager.Instance.AvailabilityChangedEvent += OnVideoAvailabilityChanged;
            OnVideoAvailabilityChanged();
        }
    }

    public void OnDestroy()
    {
        Deinit();
    }

    /// <summary>
    /// A video quest is recognised only by its identifier containing this substring.
    /// </summary>
    public bool IsVideoQuest => _quest != null && _quest.Identifier.Contains("videos_gold");
    /// <summary>
    /// Uses the current level when one is set. Once every child is complete it falls back to the
    /// quest's own achieved and claimed flags.
    /// </summary>
    public bool IsFinished => _level != null ? _level.IsAchieved && _level.RewardClaimed : _quest.IsAchieved && _quest.RewardClaimed;
    
    public void OnClaimRewardClicked()
    {
        // A level that is achieved but not yet claimed comes first. Only when there is none does a
        // video quest's button request an ad.
        if (_level != null && !_level.RewardClaimed && _level.IsAchieved)
        {
            StartCoroutine(CollectRoutine());
        }
        else if (IsVideoQuest)
        {
            if (_claimRewardButton.Interactable)
            {
                // The button is made non-interactable before the ad is requested, so repeated taps
                // do not trigger it again. It becomes interactable again only when ShowLevel or
                // OnVideoAvailabilityChanged redraws it.
                _claimRewardButton.Interactable = false;
                
                QuestVideoAdsManager.Instance.ShowVideoQuestAd();
            }
        }
    }

    /// <summary>
    /// Each UpdateLook method sets the same five widgets together, so the last one called fully
    /// defines the row's look. Only the variants that show the button also set its label.
    /// </summary>
    public void UpdateLookCanClaim()
    {
        _claimRewardButton.gameObject.SetActive(true);
        _claimRewardButton.Interactable = true;
        _claimRewardBanner.gameObject.SetActive(true);
        _progressBar.gameObject.SetActive(false);
        _questDoneIcon.enabled = true;
        _claimRewardButtonText.LocalizedString = Localization.Key("rewards.collect");
    }
    
    public void UpdateLookQuestInProgress()
    {
        _claimRewardButton.gameObject.SetActive(false);
        _claimRewardButton.Interactable = false;
        _claimRewardBanner.gameObject.SetActive(false);
        _progressBar.gameObject.SetActive(true);
        _questDoneIcon.enabled = false;
    }
    
    /// <summary>
    /// Differs from the in-progress look only in showing the done icon.
    /// </summary>
    public void UpdateLookQuestDone()
    {
        _claimRewardButton.gameObject.SetActive(false);
        _claimRewardButton.Interactable = false;
        _claimRewardBanner.gameObject.SetActive(false);
        _progressBar.gameObject.SetActive(true);
        _questDoneIcon.enabled = true;
    }
    
    public void UpdateLookCanPlayVideo()
    {
        _claimRewardButton.gameObject.SetActive(true);
        _claimRewardButton.Interactable = true;
        _claimRewardBanner.gameObject.SetActive(false);
        _progressBar.gameObject.SetActive(false);
        _questDoneIcon.enabled = false;
        _claimRewardButtonText.LocalizedString = Localization.Key("play");
    }
    
    /// <summary>
    /// The play button stays visible but cannot be pressed while the ad manager reports no ad
    /// ready.
    /// </summary>
    public void UpdateLookCanNotPlayVideo()
    {
        _claimRewardButton.gameObject.SetActive(true);
        _claimRewardButton.Interactable = false;
        _claimRewardBanner.gameObject.SetActive(false);
        _progressBar.gameObject.SetActive(false);
        _questDoneIcon.enabled = false;
        _claimRewardButtonText.LocalizedString = Localization.Key("play");
    }

    void Deinit()
    {
        if (_quest != null)
        {
            _quest.AchievedChangedEvent -= OnAchievedChanged;
        }

        if (_level != null)
        {
            _level.AchievedChangedEvent -= OnAchievedChanged;
            _level.ProgressValueChangedEvent -= OnProgressChanged;
        }

        // The ad handler is removed whether or not the quest was a video quest, which has no
        // effect when it was never added. The manager is only touched when IsAvailable reports it.
        if (QuestVideoAdsManager.IsAvailable)
        {
            QuestVideoAdsManager.Instance.AvailabilityChangedEvent -= OnVideoAvailabilityChanged;
        }
        
        _quest = null;
        _level = null;
    }

    void OnVideoAvailabilityChanged()
    {
        if (IsVideoQuest)
        {
            // The look is replaced only when the level is not waiting to be claimed. An achieved,
            // unclaimed level keeps its claim look, and nothing happens when no level is set.
            if (_level != null && (!_level.IsAchieved || _level.RewardClaimed))
            {
                if (QuestVideoAdsManager.Instance.IsReady)
                {
                    UpdateLookCanPlayVideo();
                }
                else
                {
                    UpdateLookCanNotPlayVideo();
                }
            }
        }
    }

    void FindCurrentLevel()
    {
        // Detaching from the old level first means FindCurrentLevel leaves at most one set of
        // handlers on a level, even when it picks the same level again.
        if (_level != null)
        {
            _level.AchievedChangedEvent -= OnAchievedChanged;
            _level.ProgressValueChangedEvent -= OnProgressChanged;
        }

        _level = null;

        if (_quest != null)
        {
            // Null once every child is complete. ShowLevel then shows the quest done.
            _level = _quest.GetFirstIncompleteChild();
        }

        if (_level != null)
        {
            _level.AchievedChangedEvent += OnAchievedChanged;
            _level.ProgressValueChangedEvent += OnProgressChanged;
        }

        ShowLevel();
    }

    void ShowQuest()
    {
        gameObject.SetActive(true);
        
        // The quest-type icon is looked up from the quest's sprite name each time the quest is
        // redrawn.
        _questTypeIcon.sprite = QuestSpriteAssetCollection.Instance.GetAsset(_quest.SpriteName);

        FindCurrentLevel();
    }

    void ShowLevel()
    {
        if (_level != null)
        {
            // The title comes from the level, or from the quest when the level has none. The
            // description is cleared when neither has one, and format arguments come from the
            // level in both cases.
            Dependency titleSource = _level;
            if (!titleSource.HasTitle)
            {
                titleSource = _quest;
            }

            if (!titleSource.HasTitle)
            {
                _description.LocalizedString = Localization.EmptyLocalizedString;
            }
            else
            {
                if (titleSource.IsQuantityTitle)
                {
                    // Singular or plural is chosen from the level's maximum progress value, not
                    // from its current progress.
                    if (PELNEZAUtilities.IsSingular(_level.ProgressMaximumValue))
                    {
                        SetDescription(Localization.Format(Localization.Key(titleSource.TitleSingular), _level.TitleArguments));
                    }
                    else
                    {
                        SetDescription(Localization.Format(Localization.Key(titleSource.TitlePlural), _level.TitleArguments));
                    }
                }
                else
                {
                    SetDescription(Localization.Format(Localization.Key(titleSource.Title), _level.TitleArguments));
                }
            }

            int progressValue;
            int progressMaxValue;
            // An achieved level shows a full bar whatever its stored progress is, and a claimed
            // one hides the bar entirely.
            if (_level.IsAchieved)
            {
                progressValue = _level.ProgressMaximumValue;
                progressMaxValue = _level.ProgressMaximumValue;
                
                if (_level.RewardClaimed)
                {
                    _progressBar.gameObject.SetActive(false);
                }
            }
            else
            {
                progressValue = _level.ProgressValue;
                progressMaxValue = _level.ProgressMaximumValue;
                
                _progressBar.gameObject.SetActive(true);
            }
            
            // For example, progress 3 of 10 sets the slider to 0.3. The fill image is hidden at
            // zero progress.
            _progressBar.value = (float) progressValue / progressMaxValue;
            _progressBarFill.enabled = progressValue > 0;

            // ValueModifier scales raw progress for the label. For example, progress 2500 and
            // maximum 10000 with a modifier of 1000 read "2 / 10".
            int value = Mathf.FloorToInt(progressValue / _level.ValueModifier);
            int maxValue = Mathf.FloorToInt(progressMaxValue / _level.ValueModifier);
            _progressLabel.text = string.Format("{0} / {1}", Localization.Integer(value).Translate(), Localization.Integer(maxValue).Translate());
            
            // The order is claimable, then video, then finished, then in progress. A video quest
            // with a claimed level therefore shows the play button instead of the done look.
            if (_level.IsAchieved && !_level.RewardClaimed)
            {
                UpdateLookCanClaim();
            }
            else if (IsVideoQuest)
            {
                if (QuestVideoAdsManager.Instance.IsReady)
                {
                    UpdateLookCanPlayVideo();
                }
                else
                {
                    UpdateLookCanNotPlayVideo();
                }
            }
            else if (IsFinished)
            {
                UpdateLookQuestDone();
            }
            else
            {
                UpdateLookQuestInProgress();
            }
            
            // The reward is shown while the level is unclaimed, or once the whole quest is
            // finished. It is hidden for a claimed level of an unfinished quest.
            if (!_level.RewardClaimed || IsFinished)
            {
                _rewardContainer.SetActive(true);
                UpdateReward(_level.Reward);
            }
            else
            {
                _rewardLabel.LocalizedString = Localization.EmptyLocalizedString;
                _rewardContainer.SetActive(false);
            }
        }
        else
        {
            // No current level means every child is complete, so only the done look is applied and
            // the text and bar keep their last values.
            UpdateLookQuestDone();
        }
    }

    void SetDescription(ILocalizedString format)
    {
        // If assigning the formatted string throws, for example because the format does not fit
        // the arguments, the description is blanked and the error is logged with the current
        // culture.
        try
        {
            _description.LocalizedString = format;
        }
        catch
        {
            _description.LocalizedString = Localization.EmptyLocalizedString;
            Debug.LogErrorFormat("QuestItem failed to format localization. {0}. Current culture: {1}", format, Localization.CurrentCulture);
        }
    }

    void UpdateReward(Currencies reward)
    {
        bool isCash = PELNEZAUtilities.HasCash(reward);
        bool isGold = PELNEZAUtilities.HasGold(reward);

        // Only one currency is displayed, chosen in the order Cash, then Gold, then XP. A reward
        // holding both cash and gold shows the cash amount and only the cash icon.
        _rewardLabel.LocalizedString = Localization.Integer(reward.GetValue(isCash ? "Cash" : (isGold ? "Gold" : "XP")));
        _goldIcon.gameObject.SetActive(isGold && !isCash);
        _cashIcon.gameObject.SetActive(isCash);
        _xpIcon.gameObject.SetActive(!isGold && !isCash);
    }

    void OnAchievedChanged(Dependency dependency, bool achieved)
    {
        // An event from the quest re-resolves the whole row because the current level may change.
        // An event from the level only redraws it, and events from any other dependency are
        // ignored.
        if (dependency == _quest)
        {
            ShowQuest();
        }
        else if (dependency == _level)
        {
            ShowLevel();
        }
    }

    void OnProgressChanged(Dependency dependency, int progress)
    {
        // The redraw reads the level's current values rather than the progress argument.
        ShowLevel();
    }

    IEnumerator CollectRoutine()
    {
        PELNEZAAudioManager.Instance.PlayClip(PELNEZAEnums.Clip.QuestComplete);
        
        Currencies reward = _level.Reward;
        // When the quest itself is achieved and unclaimed, its reward is added, so the last
        // level's claim pays both in one grant.
        if (_quest.IsAchieved && !_quest.RewardClaimed)
        {
            reward += _quest.Reward;
        }
        
        // The original materials are kept so they can be restored once the animation finishes.
        Material oldMat = _claimRewardBanner.material;
        Material oldTextMat = _claimRewardBannerText.material;
        Material noClipMat = MaterialAssetCollection.Instance.GetAsset(PELNEZAEnums.MaterialType.UITransparent);
        _claimRewardBanner.material = noClipMat;
        _claimRewardBannerText.material = noClipMat;

        _bannerTweener.Play();
        
        _progressBar.gameObject.SetActive(true);
        // Hiding the claim button keeps it from being clicked again while this routine runs.
        _claimRewardButton.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        _bannerParticles.Play();
        
        _textTweener.Play();
        
        // Currency is granted 1.2 seconds in: the particles start 0.2 seconds after the banner
        // tween, then the routine waits one more second.
        yield return new WaitForSeconds(1f);
        
        // An empty reward skips both the currency grant and the rating-trigger message.
        if (!reward.IsEmpty())
        {
            PELNEZAGameState.Instance.EarnCurrencies(reward, this);
            ServiceLocator.Find<Messenger>().Invoke(new InterestingRatingTriggerEvent<PELNEZAInterestingRatingTriggerEventType>(PELNEZAInterestingRatingTriggerEventType.ClaimedAchievementAward));
        }


        _level.RewardClaimed = true;
        // The quest is marked claimed only when it is achieved, and analytics are sent only when
        // it is the active daily quest.
        if (_quest.IsAchieved)
        {
            _quest.RewardClaimed = true;
            
            if (PELNEZADailyQuestManager.Instance.IsActiveDailyQuest(_quest))
            {
                Analytics.QuestRewardClaimed(_quest.Identifier);
            }
        }

        // Waits at least one more second, then until all three effects have stopped, before the
        // banner is reset and its materials restored.
        yield return new WaitForSeconds(1f);
        yield return new WaitWhile(() => _bannerTweener.IsPlaying);
        yield return new WaitWhile(() => _bannerParticles.isPlaying);
        yield return new WaitWhile(() => _textTweener.IsPlaying);

        _bannerTweener.Reset(false);
        _textTweener.Reset(false);
        _progressBar.gameObject.SetActive(false);
        _claimRewardButton.gameObject.SetActive(true);
        _claimRewardBanner.material = oldMat;
        _claimRewardBannerText.material = oldTextMat;
        
        // An achieved quest is redrawn through ShowQuest, which also re-selects the level.
        // Otherwise only the next incomplete level is picked.
        if(_quest.IsAchieved)
        {
            ShowQuest();
        }
        else
        {
            FindCurrentLevel();
        }
    }
}
