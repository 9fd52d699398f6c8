/*
 * Row widget for one skill, perk or effect in a spawned list. Each init overload sets the texts
 * and icon, clears any countdown through setNormal, and uses mod to choose the title-bar color and
 * badge. setPersistent turns the row into a live timer for a persistent action. Update then
 * refreshes it once per second of unscaled time, drawing the elapsed share on the overlay icon and
 * the remaining time as text. Once the action finishes, the row removes itself through its parent
 * UISpawner.
 */
using Saga.Common;
using UnityEngine;
using UnityEngine.UI;

public class UISkillInfo : MonoBehaviour
{
    public Text textSkillTitle;
    public Text textSkillDescription;
    public Image imageSkillIcon;
    public Image imageSkillIcon2;
    public Image imageTitleBar;

    public Text textTime;
    public Image imageSuperSkillGear;
    public GameObject objectTime;
    public Sprite spriteSuperSkill;
    public Sprite[] spritesSkillMods;
    public Color colorSkillTitleBarNormal;
    public Color colorSkillTitleBarSuper;

    /// <summary>
    /// Counts unscaled seconds since the last timer refresh. Update resets it once it reaches one.
    /// </summary>
    private float elapsedTime = 0;
    
    /// <summary>
    /// Overload without a mask. mod 0 hides the badge. Values 1 to 3 show spritesSkillMods[0..2]
    /// with the normal title bar, and 4 shows spritesSkillMods[3] with the super color. Any other
    /// value leaves the bar color and badge as they were, so spritesSkillMods needs four entries.
    /// </summary>
    public void init(string title, string description, Sprite sprite, int mod)
    {
        textSkillTitle.text = title;
        textSkillDescription.text = description;
        imageSkillIcon.GetComponent<SpriteWithMask>().setSprites(sprite, null);
        imageSkillIcon2.GetComponent<SpriteWithMask>().setSprites(sprite, null);
        // Runs before the mod settings so that a reused row drops any countdown left from an
        // earlier effect.
        setNormal();

        if (mod == 0)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.gameObject.SetActive(false);
        }
        else if (mod == 1)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.sprite = spritesSkillMods[0];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
        else if (mod == 2)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.sprite = spritesSkillMods[1];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
        else if (mod == 3)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.sprite = spritesSkillMods[2];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
        else if (mod == 4)
        {
            imageTitleBar.color = colorSkillTitleBarSuper;
            imageSuperSkillGear.sprite = spritesSkillMods[3];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same as the overload without a mask, but passes mask to both icons.
    /// </summary>
    public void init(string title, string description, Sprite sprite, Sprite mask, int mod)
    {
        textSkillTitle.text = title;
        textSkillDescription.text = description;
        imageSkillIcon.GetComponent<SpriteWithMask>().setSprites(sprite, mask);
        imageSkillIcon2.GetComponent<SpriteWithMask>().setSprites(sprite, mask);
        setNormal();

        if (mod == 0)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.gameObject.SetActive(false);
        }
        else if (mod == 1)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.sprite = spritesSkillMods[0];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
        else if (mod == 2)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.sprite = spritesSkillMods[1];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
        else if (mod == 3)
        {
            imageTitleBar.color = colorSkillTitleBarNormal;
            imageSuperSkillGear.sprite = spritesSkillMods[2];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
        else if (mod == 4)
        {
            imageTitleBar.color = colorSkillTitleBarSuper;
            imageSuperSkillGear.sprite = spritesSkillMods[3];
            imageSuperSkillGear.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the persistent state and hides the timer and overlay icon, which stops Update from
    /// refreshing this row.
    /// </summary>
    public void setNormal()
    {
        isPersistent = false;
        persistentEffect = null;
        objectTime.gameObject.SetActive(false);
        imageSkillIcon2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Valid only after setPersistent has stored a persistent effect. Once the action is finished,
    /// the row removes itself from the nearest parent UISpawner, if there is one. Otherwise the
    /// overlay fill is the spent share of the full time, so 15 of 60 minutes gives 0.25. The label
    /// shows the remaining hours, minutes and seconds, with hours taken from the total, so 27 h 5
    /// min 3 s shows 27:05:03.
    /// </summary>
    void updateTime()
    {
        Saga.Database.Entities.PersistentAction action = persistentEffect.action as Saga.Database.Entities.PersistentAction;
        if (action.isFinished(PlayerInfo.GetServerTime()))
        {
            UISpawner spawner = GetComponentInParent<UISpawner>();
            if (spawner)
            {
                spawner.remove(gameObject);
            }
        }
        else
        {
            System.TimeSpan spentTime = action.getTimePassed(PlayerInfo.GetServerTime());
            System.TimeSpan fullTime = action.RealDuration;
            System.TimeSpan remainedTime = fullTime - spentTime;

            imageSkillIcon2.fillAmount = (float)(spentTime.TotalMilliseconds / fullTime.TotalMilliseconds);
            textTime.text = string.Format("{0}:{1}:{2}", ((int)remainedTime.TotalHours).ToString("D2"), remainedTime.Minutes.ToString("D2"), remainedTime.Seconds.ToString("D2"));
        }
    }

    bool isPersistent = false;
    Effect persistentEffect = null;

    /// <summary>
    /// Effects whose action is not a PersistentAction are ignored, and the row stays static. The
    /// timer is drawn once right away so it is not blank for the first second.
    /// </summary>
    public void setPersistent(Effect theEffect)
    {
        Saga.Database.Entities.PersistentAction action = theEffect.action as Saga.Database.Entities.PersistentAction;
        if(action != null)
        {
            isPersistent = true;
            persistentEffect = theEffect;
            imageSkillIcon2.gameObject.SetActive(true);
            objectTime.gameObject.SetActive(true);
            updateTime();
            elapsedTime = 0;
        }
    }

    /// <summary>
    /// Uses unscaled delta time, so the countdown keeps moving when the game's time scale is
    /// changed or set to zero.
    /// </summary>
    void Update()
    {
        if(isPersistent)
        {
            elapsedTime += Time.unscaledDeltaTime;
            if(elapsedTime>=1f)
            {
                updateTime();
                elapsedTime = 0;
            }
        }
    }
}
