/*
 * Drives the main menu: a runner selection carousel, the power-up store and runner purchases, all
 * kept in PlayerPrefs. Each frame, Update reads swipes, plays idle show animations on the selected
 * runner, sets the arrow indicators and moves the camera toward that runner's preset position.
 * Swipes and the left/right buttons both go through showRunner, which saves the index and
 * refreshes the buy or run state. Button events arrive by name in onButtonClick. The store path
 * reads and upgrades levels through PowerupController's static methods, and Play passes the choice
 * on through globalRunnerIndex before loading the run scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class PrincessMainMenu : MonoBehaviour {

    /// <summary>
    /// 所有runner
    /// </summary>
    public GameObject[] runners;

    /// <summary>
    /// 进入游戏，设置的索引
    /// </summary>
    public static int globalRunnerIndex;
    /// <summary>
    /// 当前选择的，也需要设置到globalRunnerIndex中
    /// </summary>
    private int runnerIndex;

    /// <summary>
    /// 摄像机目标位置
    /// </summary>
    public Vector3[] targetCamPositions;

    /// <summary>
    /// 每个runner的价格
    /// </summary>
    public static readonly int[] runnerPrices = { 0, 2000, 8000, 5000 };

    /// <summary>
    /// runner数量
    /// </summary>
    private readonly int runnerCount = 4;

    private Animator[] runnerAnimators;

    /// <summary>
    /// 时间间隔，超过某秒以后，开始进行动画
    /// </summary>
    private float runnerAnimationLastTime;

    private System.Random random = new System.Random();

    /// <summary>
    /// True while no swipe is pending. It is set on each handled swipe, so one touch changes the
    /// runner at most once.
    /// </summary>
    private bool inputProcessed;
    private Vector3 inputStart;
    private Vector3 inputEnd;

    /// <summary>
    /// 左右runner箭头指示
    /// </summary>
    public GameObject runnerLeft;
    public GameObject runnerRight;

    ////////////////////////////////////////////////////////////////////////
    //  menus
    public GameObject mainMenu;
    public Text coinText;

    public GameObject store;

    //  store的
    public Text storeTotalCoinText;
    public Text storeMagnetTimeText;
    public Text storeMagnetCoinText;
    public Text storeInvincibleTimeText;
    public Text storeInvincibleCoinText;
    public Image[] magnetLevels;
    public Image[] invincibleLevels;

    public GameObject moreCoin;

    public GameObject run;
    public GameObject buy;
    public GameObject price;
    public Text priceText;
    ////////////////////////////////////////////////////////////////////////
    //  其他
    private SoundController soundController;

	/// <summary>
	/// Clamps the saved index to 0 to 3 so the array lookups below stay in range.
	/// </summary>
	void Start () {
        runnerIndex = PlayerPrefs.GetInt(Constants.Key_runnerIndex, 0);
        if(runnerIndex < 0)
        {
            runnerIndex = 0;
        }
        else if(runnerIndex > runnerCount - 1)
        {
            runnerIndex = runnerCount - 1;
        }
        inputProcessed = true;

        globalRunnerIndex = runnerIndex;

        // Jumps straight to the saved runner's position. Later moves glide there in Update.
        Camera.main.transform.localPosition = targetCamPositions[runnerIndex];

        runnerAnimators = new Animator[runnerCount];
        for(int i = 0; i < runnerCount; i++)
        {
            runnerAnimators[i] = runners[i].GetComponent<Animator>();
        }
        //  其他
        soundController = Camera.main.gameObject.GetComponent<SoundController>();

        //  显示金币数量
        coinText.text = string.Empty + PlayerPrefs.GetInt(Constants.Key_coinCount, 0);

        //  显示主菜单、其他菜单隐藏
        mainMenu.SetActive(true);
        store.SetActive(false);
        moreCoin.SetActive(false);

        //  mainMenu的几个基本更新
        runnerEnabled();

        //  播放背景音乐
        soundController.playMainBg();
    }
	
	void Update ()
    {
        //  动画
        updateRunnerSelect();
    }

    private void updateRunnerSelect()
    {
        // A touch start records the position. Moved uses a 20 pixel threshold and Ended a smaller
        // 15 pixel one, so a short flick can still count on release.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                inputProcessed = false;
                inputStart = Input.GetTouch(0).position;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved && !inputProcessed)
            {
                inputEnd = Input.GetTouch(0).position;
                doTouch(inputStart, inputEnd, 20);
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended && !inputProcessed)
            {
                inputEnd = Input.GetTouch(0).position;
                doTouch(inputStart, inputEnd, 15);
            }
        }

        // Shared timer: after 2 s in Idle a random Show1 or Show2 flag is set; once the timer
        // passes 4 s, whichever show state is playing has its flag cleared. The timer resets in
        // both cases.
        runnerAnimationLastTime += Time.deltaTime;
        //  idle时间大于2秒，开始展示动画
        if (runnerAnimators[runnerIndex].GetCurrentAnimatorStateInfo(0).IsName("Idle") && runnerAnimationLastTime > 2)
        {
            //  随机2种动画，用double值
            if(random.NextDouble() > 0.5)
            {
                runnerAnimators[runnerIndex].SetBool("Show1", true);
                runnerAnimationLastTime = 0;
            }
            else
            {
                runnerAnimators[runnerIndex].SetBool("Show2", true);
                runnerAnimationLastTime = 0;
            }
        }
        else if (runnerAnimationLastTime > 4)
        {
            //  默认时间后，结束展示动画
            if (runnerAnimators[runnerIndex].GetCurrentAnimatorStateInfo(0).IsName("Show1"))
            {
                runnerAnimators[runnerIndex].SetBool("Show1", false);
            }else if (runnerAnimators[runnerIndex].GetCurrentAnimatorStateInfo(0).IsName("Show2"))
            {
                runnerAnimators[runnerIndex].SetBool("Show2", false);
            }
            runnerAnimationLastTime = 0;
        }

        //  控制箭头指示
        if(runnerIndex == 0)
        {
            runnerLeft.SetActive(false);
            runnerRight.SetActive(true);
        }else if(runnerIndex == runnerCount - 1)
        {
            runnerLeft.SetActive(true);
            runnerRight.SetActive(false);
        }
        else
        {
            runnerLeft.SetActive(true);
            runnerRight.SetActive(true);
        }

        //  控制摄像机
        Camera.main.transform.localPosition = Vector3.MoveTowards(Camera.main.transform.localPosition, 
            targetCamPositions[runnerIndex],
            20 * Time.deltaTime);
    }

    /// <summary>
    /// 处理滑动
    /// </summary>
    private void doTouch(Vector3 start, Vector3 end, int threshHold)
    {
        // Only the horizontal part is tested, so vertical drags are ignored.
        Vector2 totalMove = end - start;

        //  滑动X >= threshHold
        if (Mathf.Abs(end.x - start.x) >= threshHold)
        {
            inputProcessed = true;
            //  向左
            if (totalMove.x < 0)
            {
                showRunner(1);
                soundController.play(soundController.button, runners[runnerIndex].transform.position);
            }
            else
            {
                //  向右
                showRunner(-1);
                soundController.play(soundController.button, runners[runnerIndex].transform.position);
            }
        }
    }

    /// <summary>
    /// 展示不同的runner
    /// </summary>
    /// <param name="step"></param>
    private void showRunner(int step)
    {
        // Steps that leave 0 to runnerCount-1 are ignored, and the index and saved value stay the
        // same.
        int tmp = runnerIndex + step;
        if (tmp < 0 || tmp >= runnerCount)
        {
            return;
        }
        runnerIndex = tmp;
        // Saves the selection at once, so it survives even without pressing Play.
        PlayerPrefs.SetInt(Constants.Key_runnerIndex, runnerIndex);
        PlayerPrefs.Save();

        runnerEnabled();
    }

    ////////////////////////////////////////////////////////////////////////
    //  以下为按钮click调用
    ////////////////////////////////////////////////////////////////////////
    #region public click methods
    /// <summary>
    /// 显示主菜单
    /// </summary>
    private void showMainMenu()
    {
        //  显示金币数量
        coinText.text = string.Empty + PlayerPrefs.GetInt(Constants.Key_coinCount, 0);

        //  显示主菜单、其他菜单隐藏
        mainMenu.SetActive(true);
        store.SetActive(false);
    }

    /// <summary>
    /// 显示store
    /// </summary>
    private void showStore()
    {
        //  更新总金币数量
        storeTotalCoinText.text = string.Empty + PlayerPrefs.GetInt(Constants.Key_coinCount, 0);

        //  更新magnet,shield信息
        int[] texts = PowerupController.getTextForStore();

        //  0,1 => magnet, 2,3 => invincible
        storeMagnetTimeText.text = string.Empty + texts[0];
        storeMagnetCoinText.text = string.Empty + texts[1];
        storeInvincibleTimeText.text = string.Empty + texts[2];
        storeInvincibleCoinText.text = string.Empty + texts[3];

        int magnetLevel = texts[4];
        int invincibleLevel = texts[5];

        //  1-4级，显示灯号
        for(int i = 1; i <= 4; i++)
        {
            magnetLevels[i - 1].gameObject.SetActive(false);
            invincibleLevels[i - 1].gameObject.SetActive(false);
        }
        for (int i = 1; i <= magnetLevel; i++)
        {
            magnetLevels[i - 1].gameObject.SetActive(true);
        }
        for (int i = 1; i <= invincibleLevel; i++)
        {
            invincibleLevels[i - 1].gameObject.SetActive(true);
        }

        //  默认不显示more点
        moreCoin.SetActive(false);

        //  显示store菜单、其他菜单隐藏
        mainMenu.SetActive(false);
        store.SetActive(true);
    }

    /// <summary>
    /// 显示当前choose,buy状态
    /// </summary>
    private void runnerEnabled()
    {
        // Runner 0 is always usable. Others count as bought when the key made of Key_runnerEnabled
        // plus the index holds a value above 0.
        bool runnerEnabled = false;
        if (runnerIndex == 0)
        {
            runnerEnabled = true;
        }
        else
        {
            runnerEnabled = PlayerPrefs.GetInt(Constants.Key_runnerEnabled + runnerIndex, 0) > 0;
        }
        // A bought runner shows Run; an unbought one shows its price and Buy.
        if (runnerEnabled)
        {
            price.SetActive(false);
            buy.SetActive(false);
            run.SetActive(true);
        }
        else
        {
            price.SetActive(true);
            priceText.text = string.Empty + runnerPrices[runnerIndex];

            buy.SetActive(true);
            run.SetActive(false);
        }
    }

    /// <summary>
    /// 购买runner并更新界面
    /// </summary>
    private bool buyRunner()
    {
        //  获取当前金币数
        int coins = PlayerPrefs.GetInt(Constants.Key_coinCount, 0);
        int price = runnerPrices[runnerIndex];
        // On enough coins, subtracts the price, marks the runner bought, saves, and then refreshes
        // the coin label and buttons.
        if (coins >= price)
        {
            PlayerPrefs.SetInt(Constants.Key_coinCount, coins - price);
            PlayerPrefs.SetInt(Constants.Key_runnerEnabled + runnerIndex, 1);
            PlayerPrefs.Save();

            //  更新总金币数量
            coinText.text = string.Empty + PlayerPrefs.GetInt(Constants.Key_coinCount, 0);

            runnerEnabled();
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Receives the button name as a string; names not listed do nothing.
    /// </summary>
    public void onButtonClick(string name)
    {
        switch (name)
        {
            //  main menu
            case "Play":
                //  写数量
                PlayerPrefs.SetInt(Constants.Key_runnerIndex, runnerIndex);
                PlayerPrefs.Save();
                //  声音
                soundController.play(soundController.button);

                // Set again just before loading, so the run scene reads the runner shown now.
                globalRunnerIndex = runnerIndex;

                inputProcessed = true;
                //  重新生成数据
                GameData.reload();

                //  调到游戏
                soundController.play(soundController.button);
                SceneManager.LoadScene(Constants.Scene_Run);

                break;
            case "Store":
                //  声音
                soundController.play(soundController.storeOpen);

                showStore();
                break;
            //  store
            case "exit-store":
                //  声音
                soundController.play(soundController.button);

                moreCoin.SetActive(false);

                store.SetActive(false);
                showMainMenu();
                break;
            case "morecoin-ok":
                //  声音
                soundController.play(soundController.button);
                moreCoin.SetActive(false);
                break;
            //  升级
            case "magnet-upgrade":
                // A true result, which upgradeMagnet also gives at level 4, plays success and
                // redraws the store. False opens the more-coins panel.
                if(PowerupController.upgradeMagnet())
                {
                    soundController.play(soundController.success);
                    showStore();
                }
                else
                {
                    soundController.play(soundController.fail);
                    moreCoin.SetActive(true);
                }
                break;
            case "shield-upgrade":
                if (PowerupController.upgradeShield())
                {
                    soundController.play(soundController.success);
                    showStore();
                }
                else
                {
                    soundController.play(soundController.fail);
                    moreCoin.SetActive(true);
                }
                break;
            //  向左向右
            case "runner-left":
                // Plays the sound at the position of the runner now selected, which is unchanged
                // if the step was ignored.
                showRunner(-1);
                soundController.play(soundController.button, runners[runnerIndex].transform.position);
                break;
            case "runner-right":
                showRunner(1);
                soundController.play(soundController.button, runners[runnerIndex].transform.position);
                break;
            case "runner-buy":
                if (buyRunner())
                {
                    soundController.play(soundController.button);
                }
                else
                {
                    //  余额不足
                    soundController.play(soundController.fail);
                    moreCoin.SetActive(true);
                }
                break;
        }
    }
}
