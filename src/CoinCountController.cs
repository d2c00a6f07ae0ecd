/*
 * Shows the player's coin total and animates rewards. Plain total changes are written straight to
 * the text. A reward moves a two-state machine to COUNTING, where Update counts the shown number
 * up to the current total over about one second. The animator's isCounting flag follows each
 * transition, and listeners are attached only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCountController : MonoBehaviour 
{
    [SerializeField]
    private Animator coinAnimator;

    [SerializeField]
    private Text coinText;
    [SerializeField]
    private SoundPlayer soundPlayer;

    private float interpolationAmount;

    private int targetCoinsAdded;

    private int coinsToDisplay;

    private FiniteStateMachine<eCoinCountState> coinCountState = new FiniteStateMachine<eCoinCountState>();

    void Awake()
    {
        OnCoinAmountChanged(GameManager.GetMainPlayer().GetPlayerProfile().GetData().CoinsCollected);

        coinCountState.AddTransition(eCoinCountState.IDLE, eCoinCountState.COUNTING, OnStartCounting);
        coinCountState.AddTransition(eCoinCountState.COUNTING, eCoinCountState.IDLE, OnStopCounting);
        coinCountState.Initialize(eCoinCountState.IDLE);
    }

    void OnEnable()
    {
        SaveData.OnCoinAmountChanged += OnCoinAmountChanged;
        SaveData.OnCoinsRewarded += OnCoinsRewarded;
    }

    void OnDisable()
    {
        SaveData.OnCoinAmountChanged -= OnCoinAmountChanged;
        SaveData.OnCoinsRewarded -= OnCoinsRewarded;
    }

    void Update()
    {
        if (coinCountState.CurrentState == eCoinCountState.COUNTING)
        {
            interpolationAmount += Time.deltaTime;

            // Lerp clamps its factor to 1, so a reward of 20 shows 5 added after 0.25 seconds and
            // all 20 from one second on.
            coinsToDisplay = Mathf.RoundToInt(Mathf.Lerp(0, targetCoinsAdded, interpolationAmount));

            // The baseline comes from the current total every frame, so coins changed mid-count
            // move it and the count still ends on the real total.
            int coinsAtStart = GameManager.GetMainPlayer().GetPlayerProfile().GetData().CoinsCollected - targetCoinsAdded;

            coinText.text = (coinsAtStart + coinsToDisplay).ToString();

            if (GameManager.GetMainPlayer().GetPlayerProfile().GetData().CoinsCollected == coinsAtStart + coinsToDisplay)
            {
                coinCountState.Advance(eCoinCountState.IDLE);
            }
        }
    }

    public void PlayCoinSound()
    {
        soundPlayer.Play(eSoundTypes.GainMoney);
    }

    private void OnCoinAmountChanged(int newCoinAmount)
    {
        coinText.text = newCoinAmount.ToString();
    }

    public void OnCoinsRewarded(int newCoinAmount)
    {
        // A reward arriving during a count starts no new count; its coins still appear because the
        // baseline follows the total.
        if (coinCountState.CurrentState != eCoinCountState.COUNTING)
        {            
            targetCoinsAdded = newCoinAmount;

            coinsToDisplay = 0;

            interpolationAmount = 0;

            coinCountState.Advance(eCoinCountState.COUNTING);

        }

    }    

    private void OnStartCounting()
    {
        coinAnimator.SetBool("isCounting", true);
    }

    private void OnStopCounting()
    {
        coinAnimator.SetBool("isCounting", false);
    }
}
