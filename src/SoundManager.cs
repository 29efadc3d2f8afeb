/*
 * Plays all music and sound effects by name from inspector clip lists. Awake caches the inspector
 * volumes, applies the saved mute flags and subscribes one handler to each game event, so other
 * scripts only raise their events. Each handler maps its event to a clip name. Music switches
 * between a menu track and an in-game track on GameStateManager events.
 */
using UnityEngine;
using DG.Tweening;

public class SoundManager : MonoBehaviour
{
    public static SoundManager i;
    public AudioSource sfxPlayer;
    public AudioSource bgmPlayer;
    public AudioClip[] sfxList;
    public AudioClip[] bgmList;
    private float sfxVolume;
    private float bgmVolume;

    private void Awake() {
        i = this;
        // Cached as the "on" levels, because muting overwrites the source volumes with 0.
        sfxVolume = sfxPlayer.volume;
        bgmVolume = bgmPlayer.volume;
        UpdateSounds();

        // Events raised before this Awake has run reach no handler here.
        GameStateManager.OnStartMainMenu += PlayMainBGM;
        GameStateManager.OnPlayArea += PlayInGameBGM;

        CharacterPlayAreaAI.OnCharDamaged += CharDamaged;
        CharacterPlayAreaAI.OnCharJump += Jump;
        CoinScript.OnCoinCollect += CoinGet;
        EnemyAI.OnEnemyDeath += EnemyDeath;
        FeedingManager.OnFoodDrop += FoodDrop;
        CharacterAI.OnCharEat += CharEatFood;
        EnemyShooting.OnEnemyShoot += EnemyShoot;
        PlayAreaManager.OnCharDeath += CharDeath;
        TouchManager.OnUITouch += ButtonTap;
        CharacterDataManager.OnBuyChar += Shop;
        FoodShopManager.OnBuyFood += Shop;
        DecorationUIManager.OnPurchaseDeco += Shop;
    }

    private void Start() {
        PlayBGM("Purrfect Home");
    }

    /// <summary>
    /// Called at startup and by SettingsUIManager after each toggle.
    /// </summary>
    public void UpdateSounds() {
        //Music
        if (PlayerPrefs.GetInt("Music", 1) == 1) {
            bgmPlayer.volume = bgmVolume;
        } else {
            bgmPlayer.volume = 0;
        }

        //SFX
        if (PlayerPrefs.GetInt("SFX", 1) == 1) {
            sfxPlayer.volume = sfxVolume;
        } else {
            sfxPlayer.volume = 0;
        }
    }

    private void PlayBGM(string bgmName) {
        // Switches only when the clip differs, so returning to the same screen does not restart
        // the track. An unknown name leaves no clip, and the music stops.
        if(bgmPlayer.clip != GetBGMClip(bgmName)) {
            bgmPlayer.Stop();
            bgmPlayer.clip = GetBGMClip(bgmName);
            if (bgmPlayer.clip != null) {
                bgmPlayer.Play();
            }
        }
    }

    private void PlaySFX(string sfxName) {
        AudioClip curToPlay = GetSFXClip(sfxName);
        if(curToPlay != null) {
            // PlayOneShot lets overlapping effects play together on the one source.
            sfxPlayer.PlayOneShot(curToPlay);
        }
    }

    private AudioClip GetBGMClip(string bgmName) {
        // Case-insensitive linear search: the first clip whose name matches is returned, or null
        // if none does.
        for(int i = 0; i < bgmList.Length; i++) {
            if(bgmList[i].name.ToLower().Equals(bgmName.ToLower())) {
                return bgmList[i];
            }
        }

        return null;
    }

    private AudioClip GetSFXClip(string sfxName) {
        for(int i = 0; i < sfxList.Length; i++) {
            if(sfxList[i].name.ToLower().Equals(sfxName.ToLower())) {
                return sfxList[i];
            }
        }

        return null;
    }

    private void PlayMainBGM() {
        PlayBGM("Purrfect Home");
    }

    private void PlayInGameBGM() {
        PlayBGM("Bark Up");
    }

    private void ButtonTap() {
            PlaySFX("Button Tap");
    }

    private void CharDamaged() {
        PlaySFX("Char Damaged");
    }

    private void CharDeath() {
        PlaySFX("Char Death");
    }

    private void CharEatFood() {
        PlaySFX("Char Eat Food");
    }

    private void CoinGet() {
        PlaySFX("Coin Get");
    }

    private void EnemyDeath() {
        PlaySFX("Enemy Death");
    }

    private void EnemyShoot() {
        PlaySFX("etfx_shoot_storm");
    }

    private void FoodDrop() {
        PlaySFX("Food Drop");
    }

    private void Jump() {
        PlaySFX("Jump");
    }

    /// <summary>
    /// Shared by the character, food and decoration purchase events.
    /// </summary>
    private void Shop() {
        PlaySFX("Shop");
    }
}
