/*
 * Runs the magnet and invincibility power-ups during a run and keeps their purchased levels in
 * PlayerPrefs. generate places one of the two pickups on a long normal block, and destroy hides a
 * placed pickup once a block that starts past its recorded map length is destroyed. Each frame,
 * Update pulses the visible pickups, checks whether the runner has picked one up, and times out
 * the active effects. The static upgrade, store and reset methods change only PlayerPrefs, so a
 * running controller sees new levels only when Start calls loadPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PowerupController : MonoBehaviour {

    /// <summary>
    /// 每个等级收费
    /// </summary>
    public static readonly int[] magnetLevelCoins = { 0, 1000, 2500, 6000, 10000, 0 };
    /// <summary>
    /// Indexed by target level: upgrading to level n costs entry n, so going from level 1 to 2
    /// costs 2500 coins for the magnet or 3500 for the shield.
    /// </summary>
    public static readonly int[] invincibleLevelCoins = { 0, 1500, 3500, 8000, 15000, 0 };

    /// <summary>
    /// 存储键
    /// </summary>
    private static readonly string Key_magnet = "magnetLevel";
    private static readonly string Key_invincible = "invincibleLevel";
    /// <summary>
    /// Duration in seconds is Init + level * Step, so magnet level 2 lasts 8 + 2*3 = 14 s and
    /// invincibility level 3 lasts 6 + 3*2 = 12 s.
    /// </summary>
    private static readonly int magnetLastTimeInit = 8;
    private static readonly int magnetLastTimeStep = 3;
    private static readonly int invincibleLastTimeInit = 6;
    private static readonly int invincibleLastTimeStep = 2;

    /// <summary>
    /// 引用
    /// </summary>
    public GameObject magnet;
    public GameObject invincible;
    /// <summary>
    /// Taken from this same GameObject in Start; supplies the runner's map length and current
    /// block.
    /// </summary>
    private RunnerController runnerController;
    /// <summary>
    /// The visible shield effect, switched on at pickup, flickered near the end and switched off
    /// when invincibility ends.
    /// </summary>
    private ForceField3Y3 forceField3Y3;
    private ParticleSystem magnetParticle;

    /// <summary>
    /// 磁铁与无敌持续时间
    /// </summary>
    private float magnetLastTime;
    public float invincibleLastTime;

    /// <summary>
    /// 当前等级
    /// </summary>
    public int magnetLevel;
    public int invincibleLevel;

    /// <summary>
    /// 吃到道具，是否激活
    /// </summary>
    public bool isMagnetOn;
    private float magnetStartTime;
    public bool isInvincibleOn;
    public float invincibleStartTime;

    //  在生成后X才确发生是否生成新的道具
    private float generateLength;

    /// <summary>
    /// 道具是否生成
    /// </summary>
    private bool magnetGenerated;
    /// <summary>
    /// 生成时的地图长度
    /// </summary>
    private float magnetGenerateLength;
    /// <summary>
    /// 初始与放大的比例值
    /// </summary>
    private readonly float magnetScaleMin = 3f;
    private readonly float magnetScaleMax = 5f;
    /// <summary>
    /// 放大与缩小的渐变值
    /// </summary>
    private float magnetScale;
    /// <summary>
    /// Sign flips at the scale limits, so the pickup grows and shrinks by 0.14 each frame.
    /// </summary>
    private float magnetScaleStep;
    private readonly float magnetScaleStepInit = 0.14f;

    /// <summary>
    /// 道具是否生成
    /// </summary>
    private bool invincibleGenerated;
    /// <summary>
    /// 生成时的地图长度
    /// </summary>
    private float invincibleGenerateLength;
    /// <summary>
    /// 初始与放大的比例值
    /// </summary>
    private readonly float invincibleScaleMin = 4f;
    private readonly float invincibleScaleMax = 6f;
    /// <summary>
    /// 放大与缩小的渐变值
    /// </summary>
    private float invincibleScale;
    private readonly float invincibleScaleStepInit = 0.14f;
    private float invincibleScaleStep;

    /// <summary>
    /// 无敌闪烁技术
    /// </summary>
    private int blinkCount;

    private System.Random random;

    /// <summary>
    /// loadPrefs must run here, before any Update, because it sets both durations from the stored
    /// levels.
    /// </summary>
    void Start()
    {
        runnerController = gameObject.GetComponent<RunnerController>();
        forceField3Y3 = gameObject.GetComponent<ForceField3Y3>();
        // Needs an object tagged "particle" with a ParticleSystem in the scene; the magnet effect
        // stays stopped until a pickup.
        magnetParticle = GameObject.FindGameObjectWithTag("particle").GetComponent<ParticleSystem>();
        magnetParticle.Stop();

        magnet.SetActive(false);
        invincible.SetActive(false);

        //  读取等级，设置时间
        loadPrefs();

        isMagnetOn = false;
        magnetStartTime = 0;
        isInvincibleOn = false;
        invincibleStartTime = 0;
        generateLength = 0;

        magnetGenerated = false;
        magnetGenerateLength = 0;
        magnetScale = magnetScaleMin;
        magnetScaleStep = magnetScaleStepInit;
        invincibleGenerated = false;
        invincibleGenerateLength = 0;
        invincibleScale = invincibleScaleMin;
        invincibleScaleStep = invincibleScaleStepInit;

        blinkCount = 0;

        random = new System.Random();
    }
	
	void Update () {
        // Pulse: from 3 the scale rises 0.14 per frame; after 15 frames it reaches 5.1, which is
        // over 5, so the step turns negative until the scale drops below 3 again.
        if (magnetGenerated)
        {
            magnetScale += magnetScaleStep;
            magnet.transform.localScale = new Vector3(magnetScale, magnetScale, magnetScale);
            if (magnetScale < magnetScaleMin)
            {
                magnetScaleStep = magnetScaleStepInit;
            }
            if (magnetScale > magnetScaleMax)
            {
                magnetScaleStep = -magnetScaleStepInit;
            }
        }

        if (invincibleGenerated)
        {
            invincibleScale += invincibleScaleStep;
            invincible.transform.localScale = new Vector3(invincibleScale, invincibleScale, invincibleScale);
            if (invincibleScale < invincibleScaleMin)
            {
                invincibleScaleStep = invincibleScaleStepInit;
            }
            if (invincibleScale > invincibleScaleMax)
            {
                invincibleScaleStep = -invincibleScaleStepInit;
            }
        }

        if(magnetGenerated)
        {
            // Pickup needs both a map-length match within 6 of the recorded length and a world
            // distance under 1.6. The flag stays set after pickup, so the hidden pickup keeps its
            // place until destroy clears it.
            if (Mathf.Abs(runnerController.runnerMapLength - magnetGenerateLength) < 6 
                && Vector3.Distance(gameObject.transform.position, magnet.transform.position) < 1.6)
            {
                magnet.SetActive(false);
                isMagnetOn = true;
                magnetStartTime = Time.time;

                magnetParticle.Play();
            }
        }
        if(invincibleGenerated)
        {
            if (Mathf.Abs(runnerController.runnerMapLength - invincibleGenerateLength) < 6 
                && Vector3.Distance(gameObject.transform.position, invincible.transform.position) < 1.6)
            {
                invincible.SetActive(false);
                isInvincibleOn = true;
                invincibleStartTime = Time.time;
                // Shows the shield at once and restarts the blink counter used in the last 1.2
                // seconds.
                forceField3Y3.isOn = true;
                blinkCount = 0;
            }
        }

        //  判断是否时间已到
        if (isMagnetOn)
        {
            if (Time.time - magnetStartTime > magnetLastTime)
            {
                isMagnetOn = false;
                magnetParticle.Stop();
            }
        }
        else
        {
            // Also stops the particles if they are still playing while the magnet is off.
            if (!isMagnetOn && magnetParticle.isPlaying)
            {
                magnetParticle.Stop();
            }
        }

        if (isInvincibleOn)
        {
            // In the last 1.2 s the shield is shown only on every third frame, so it flickers.
            // With a 12 s duration the flicker starts at 10.8 s.
            if (Time.time - invincibleStartTime > invincibleLastTime - 1.2f)
            {
                blinkCount++;
                if(blinkCount % 3 == 0)
                {
                    forceField3Y3.isOn = true;
                }
                else
                {
                    forceField3Y3.isOn = false;
                }
            }

            // After the duration runs out, invincibility ends only while the runner stands on a
            // normal block with at least 7.5 units of it still ahead. Otherwise it stays on and is
            // checked again next frame.
            if (Time.time - invincibleStartTime > invincibleLastTime)
            {
                //  判断开始消失时，是否在一个平地上，防止开始消失时，在过龙时，瞬间死去的感觉
                Block runnerBlock = runnerController.runnerBlock;
                if (runnerBlock.type == BLOCK_TYPE.NORMAL
                    && runnerBlock.startLength + runnerBlock.length - runnerController.runnerMapLength >= 7.5f)
                {
                    isInvincibleOn = false;
                    forceField3Y3.isOn = false;
                }
            }
        }
    }

    /// <summary>
    /// Called per block. Only normal blocks of length 15 or more qualify, and a pickup needs its
    /// block start to lie more than a random gap beyond the last pickup of that kind. The magnet is
    /// tried first with chance 0.8. On success the gap is cleared and the method returns, so one
    /// block never gets both pickups. Otherwise invincibility is tried with chance 0.6.
    /// </summary>
    public void generate(Block block)
    {
        //  龙上不生成，距离小于15时，不生成
        if (block.type != BLOCK_TYPE.NORMAL || block.length < 15)
        {
            return;
        }

        if (generateLength == 0)
        {
            generateLength = getRandomDistance();
        }

        if(!magnetGenerated && (block.startLength - magnetGenerateLength) > generateLength)
        {
            double x = random.NextDouble();
            if(x < 0.8)
            {
                magnetGenerated = true;
                generateLength = 0;
                // Recorded map length 7.5 past the block start; Update's pickup check and destroy
                // compare against it.
                magnetGenerateLength = block.startLength + 7.5f;
                magnet.transform.position = block.origin
                    + Helper.directionToOffset(block.direction) + Vector3.up * 2.3f;
                magnet.transform.rotation = Helper.directionToMagnetRotate(block.direction);
                // Restarts the pulse at the smallest scale so the new pickup always grows first.
                magnetScale = magnetScaleMin;
                magnetScaleStep = magnetScaleStepInit;
                magnet.transform.localScale = new Vector3(magnetScale, magnetScale, magnetScale);
                magnet.SetActive(true);

                return;
            }
        }

        if (generateLength == 0)
        {
            generateLength = getRandomDistance();
        }

        if(!invincibleGenerated && (block.startLength - invincibleGenerateLength) > generateLength)
        {
            double x = random.NextDouble();
            if (x < 0.6)
            {
                invincibleGenerated = true;
                generateLength = 0;
                invincibleGenerateLength = block.startLength + 7.5f;
                invincible.transform.position = block.origin
                    + Helper.directionToOffset(block.direction) + Vector3.up * 2.3f;
                invincible.transform.rotation = Helper.directionToInvincibleRotate(block.direction);
                invincibleScale = invincibleScaleMin;
                invincibleScaleStep = invincibleScaleStepInit;
                invincible.transform.localScale = new Vector3(invincibleScale, invincibleScale, invincibleScale);
                invincible.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Frees a pickup slot so generate can place that kind again.
    /// </summary>
    public void destroy(Block block)
    {
        if(magnetGenerated && block.startLength > magnetGenerateLength)
        {
            magnetGenerated = false;
            magnet.SetActive(false);
        }
        if (invincibleGenerated && block.startLength > invincibleGenerateLength)
        {
            invincibleGenerated = false;
            invincible.SetActive(false);
        }
    }

    /// <summary>
    /// 升级magnet道具
    /// </summary>
    public static bool upgradeMagnet()
    {
        // Level 4 is the highest: asking for level 5 returns true without charging any coins.
        int level = PlayerPrefs.GetInt(Key_magnet, 0);

        int newLevel = level + 1;

        if(newLevel >= 5)
        {
            return true;
        }

        int price = magnetLevelCoins[newLevel];

        int coins = PlayerPrefs.GetInt(Constants.Key_coinCount, 0);

        // False means not enough coins. Nothing is stored in that case.
        if(coins < price)
        {
            return false;
        }
        else
        {
            PlayerPrefs.SetInt(Constants.Key_coinCount, coins - price);
            PlayerPrefs.SetInt(Key_magnet, newLevel);
            PlayerPrefs.Save();
            return true;
        }
    }

    /// <summary>
    /// 升级影子护身符
    /// </summary>
    /// <returns></returns>
    public static bool upgradeShield()
    {
        // Same flow as upgradeMagnet, using the invincibility key and price table.
        int level = PlayerPrefs.GetInt(Key_invincible, 0);

        int newLevel = level + 1;

        if (newLevel >= 5)
        {
            return true;
        }

        int price = invincibleLevelCoins[newLevel];

        int coins = PlayerPrefs.GetInt(Constants.Key_coinCount, 0);

        if (coins < price)
        {
            return false;
        }
        else
        {
            PlayerPrefs.SetInt(Constants.Key_coinCount, coins - price);
            PlayerPrefs.SetInt(Key_invincible, newLevel);
            PlayerPrefs.Save();
            return true;
        }
    }

    /// <summary>
    /// 返回用于store显示的数据
    /// </summary>
    /// <returns></returns>
    public static int[] getTextForStore()
    {
        int magnetLevel = PlayerPrefs.GetInt(Key_magnet, 0);
        int invincibleLevel = PlayerPrefs.GetInt(Key_invincible, 0);

        int magnetLastTimeTmp = magnetLastTimeInit + magnetLevel * magnetLastTimeStep;
        int invincibleLastTimeTmp = invincibleLastTimeInit + invincibleLevel * invincibleLastTimeStep;

        int[] texts = { magnetLastTimeTmp + magnetLastTimeStep, magnetLevelCoins[magnetLevel + 1],
            invincibleLastTimeTmp + invincibleLastTimeStep, invincibleLevelCoins[invincibleLevel + 1],
        magnetLevel, invincibleLevel};
        return texts;
    }

    /// <summary>
    /// Sets both levels to 0 and the coin balance to 10000, then saves.
    /// </summary>
    public static void reset()
    {
        PlayerPrefs.SetInt(Key_magnet, 0);
        PlayerPrefs.SetInt(Key_invincible, 0);
        PlayerPrefs.SetInt(Constants.Key_coinCount, 10000);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 概率方法。
    /// 
    /// 0.3概率  300 ~ 600
    /// 0.2概率  500 ~ 900
    /// 0.3概率  700 ~ 1200
    /// 0.2概率  1000 ~ 1600
    /// </summary>
    /// <returns></returns>
    private float getRandomDistance()
    {
        float x = (float)random.NextDouble();
        if(x < 0.3)
        {
            return 300 + 300 * (float)random.NextDouble();
        }
        else if(x < 0.5)
        {
            return 500 + 400 * (float)random.NextDouble();
        }
        else if (x < 0.8)
        {
            return 700 + 500 * (float)random.NextDouble();
        }
        else
        {
            return 1000 + 600 * (float)random.NextDouble();
        }
    }

    private void loadPrefs()
    {
        magnetLevel = PlayerPrefs.GetInt(Key_magnet, 0);
        invincibleLevel = PlayerPrefs.GetInt(Key_invincible, 0);

        magnetLastTime = magnetLastTimeInit + magnetLevel * magnetLastTimeStep;
        invincibleLastTime = invincibleLastTimeInit + invincibleLevel * invincibleLastTimeStep;
    }

    private void savePrefs()
    {
        // Writes the current level fields back and saves.
        PlayerPrefs.SetInt(Key_magnet, magnetLevel);
        PlayerPrefs.SetInt(Key_invincible, invincibleLevel);
        PlayerPrefs.Save();
    }
}
