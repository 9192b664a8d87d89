/*
 * Sets up Futile, loads the atlas, initialises purchasing, starts music when enabled and builds
 * the coin overlay, then opens MainPage. GoToPage and PopPage keep _pages and the stage in step:
 * the last entry is the page shown. After each change ShowStats adds or removes the overlay. Pages
 * reach this component through the static instance, which Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The start: the scene's GameObject carries this component. It sets Futile up, keeps the stack of
/// pages, and shows the player's coin total while a store page is current. StorePage and
/// CoinStorePage are pushed over the page below them; any other page replaces them all.
/// </summary>
public class Main : MonoBehaviour {

    /// <summary>
    /// Awake runs before Start, so this is set before any page is built.
    /// </summary>
    public static Main instance;

    public string kFontName = "Font";
    /// <summary>
    /// Copied from Futile.screen in Start, so 0 until then; on a 960-high screen, height is 960 and
    /// halfHeight 480.
    /// </summary>
    public float height;
    public float halfHeight;

    private List<Page> _pages = new List<Page>();
    private FContainer _stats;
    private FLabel _statsLabel;

    public Page CurrentPage {
        get {
            // Throws on an empty stack, so nothing should read it before the first GoToPage.
            return _pages[_pages.Count - 1];
        }
    }

    void Awake() {
        instance = this;
    }

    void Start() {
        FutileParams fparams = new FutileParams(false, false, true, false);
        gameObject.AddComponent<Futile>().Init(fparams);

        height = Futile.screen.height;
        halfHeight = Futile.screen.halfHeight;

        Futile.atlasManager.LoadAtlas("Atlases/Game");

        Unibiller.Initialise();

        if(PlayerPrefs.GetInt("SoundEnabled") == 1) {
            FSoundManager.PlayMusic("ThemeMusic", 0.5f);
        }

        //
        // coin total, shown over the store pages
        //
        _stats = new FContainer();
        FSprite statCoin = new FSprite("StatCoin");
        statCoin.x = statCoin.width / 2.0f + Futile.screen.width * 0.02f;
        // Top-left corner, inset 2%: on a 960-high screen, y = 960 - h/2 - 19.2.
        statCoin.y = height - statCoin.height / 2.0f - height * 0.02f;
        _stats.AddChild(statCoin);

        _statsLabel = new FLabel(kFontName, "0");
        _statsLabel.alignment = FLabelAlignment.Left;
        // Left aligned, so the text grows rightwards from just past the icon's right edge.
        _statsLabel.x = statCoin.x + statCoin.width / 2.0f + Futile.screen.halfWidth * 0.01f;
        _statsLabel.y = statCoin.y;
        _stats.AddChild(_statsLabel);

        GoToPage(PageType.MainPage);
    }

    void OnApplicationPause(bool paused) {
        // Only pausing is forwarded; regaining focus does nothing here.
        if(paused) {
            CurrentPage.Pause();
        }
    }

    public void GoToPage(PageType pageType, int? section = null, int? level = null) {
        Page page = null;
        switch(pageType) {
            case PageType.MainPage:
                page = new MainPage();
                break;
            case PageType.GamePage:
                page = new GamePage();
                break;
            case PageType.InfoPage:
                page = new InfoPage();
                break;
            case PageType.StorePage:
                page = new StorePage();
                break;
            case PageType.CoinStorePage:
                page = new CoinStorePage();
                break;
        }

        // The covered page stays in _pages but leaves the stage, so PopPage can bring it back.
        if((pageType == PageType.StorePage || pageType == PageType.CoinStorePage) && _pages.Count > 0) {
            CurrentPage.Enabled(false);
            Futile.stage.RemoveChild(CurrentPage);
        }else{
            foreach(Page oldPage in _pages) {
                Futile.stage.RemoveChild(oldPage);
            }
            _pages.Clear();
        }

        _pages.Add(page);
        Futile.stage.AddChild(page);
        // Start must come first: StorePage.OnEnter writes a label that its Start creates.
        page.Start();
        page.OnEnter();
        ShowStats();
    }

    public void PopPage() {
        // Needs at least two pages; with one, CurrentPage throws after the RemoveAt.
        Futile.stage.RemoveChild(CurrentPage);
        _pages.RemoveAt(_pages.Count - 1);

        Futile.stage.AddChild(CurrentPage);
        CurrentPage.Enabled(true);
        // OnEnter runs again on the uncovered page, so StorePage re-adds the purchase listeners it
        // dropped when it left.
        CurrentPage.OnEnter();
        ShowStats();
    }

    private void ShowStats() {
        if(CurrentPage is StorePage || CurrentPage is CoinStorePage) {
            // Added last so it is drawn over the page.
            Futile.stage.AddChild(_stats);
            UpdateStats();
        }else{
            Futile.stage.RemoveChild(_stats);
        }
    }

    public void UpdateStats() {
        // PlayerPrefs gives 0 when no coin total has been saved.
        _statsLabel.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    public void ShowAd(string placement) {
        Ads.Show(placement);
    }

    public void TweetMessage(string message) {
        Twitter.PostStatusUpdate(message, HandleTweetCompleted);
    }

    private void HandleTweetCompleted(bool success) {
        // The reply can come after a page change, so only a current GamePage is told.
        if(success && CurrentPage is GamePage) {
            ((GamePage)CurrentPage).SuccessfulTweet();
        }
    }
}
