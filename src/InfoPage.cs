/*
 * Builds a static credits screen made of a back button, a heading, role labels, name and handle
 * labels, and three character pose sprites. Positions are fractions of the screen width and
 * Main.instance height, so the layout scales with the display. A right-aligned "@" label is set
 * just left of each handle. The back button's release is the only interaction, and it returns to
 * the main page. The update and resize handlers are registered in the constructor but are empty.
 */
using UnityEngine;

public class InfoPage : Page {

    public InfoPage() {
        ListenForUpdate(HandleUpdate);
        ListenForResize(HandleResize);
    }
	
	public override void Start() {
        //
        // back button
        //
        FButton backButton = new FButton("BackButton");
        AddChild(backButton);
        // Adding half the sprite size puts the centre-anchored button's corner at a 2% margin from
        // the bottom-left. For example, a 64-wide sprite on a 960-wide screen gives x = 32 + 9.6 =
        // 41.6.
        backButton.x = backButton.sprite.width / 2.0f + Futile.screen.halfWidth * 0.02f;
        backButton.y = backButton.sprite.height / 2.0f + Main.instance.halfHeight * 0.02f;
        backButton.SignalRelease += HandleBackButtonSignalRelease;		



        //
        // credits
        //
        FLabel labels = new FLabel(Main.instance.kFontName, "Credits");
        labels.x = Futile.screen.halfWidth;
        labels.y = Main.instance.height * 0.87f;
        // Each channel is divided by 255 because Unity's Color takes components in the 0–1 range.
        labels.color = new Color(216.0f / 255.0f, 102.0f / 255.0f, 29.0f / 255.0f, 1.0f);
        AddChild(labels);
        
        labels = new FLabel(Main.instance.kFontName, "Artwork/Design");
        labels.x = Futile.screen.halfWidth;
        labels.y = Main.instance.height * 0.823f;
        labels.color = Color.yellow;
        AddChild(labels);

        labels = new FLabel(Main.instance.kFontName, "Alex Rivers");
        labels.x = Futile.screen.halfWidth;
        labels.y = Main.instance.height * 0.777f;
        AddChild(labels);

        labels = new FLabel(Main.instance.kFontName, "alexrivers");
        labels.x = Futile.screen.halfWidth;
        labels.y = Main.instance.height * 0.737f;
        AddChild(labels);

        FLabel atLabel = new FLabel(Main.instance.kFontName, "@");
        atLabel.alignment = FLabelAlignment.Right;
        // Right alignment makes the "@" end at x. The handle label is centred on labels.x, so
        // subtracting half its text width puts that end at the handle's left edge. This only works
        // while labels still refers to the handle label created just above.
        atLabel.x = labels.x - labels.textRect.width / 2.0f;
        atLabel.y = Main.instance.height * 0.737f;
        AddChild(atLabel);


        labels = new FLabel(Main.instance.kFontName, "Programming/Design");
        labels.x = Futile.screen.halfWidth;
        labels.y = Main.instance.height * 0.607f;
        labels.color = Color.yellow;
        AddChild(labels);

        labels = new FLabel(Main.instance.kFontName, "Sam Morgan");
        labels.x = Futile.screen.halfWidth;
        labels.y = Main.instance.height * 0.569f;
        AddChild(labels);

        labels = new FLabel(Main.instance.kFontName, "weltania");
        labels.x = Futile.screen.halfWidth;
        labels.y = Main.instance.height * 0.532f;
        AddChild(labels);

        atLabel = new FLabel(Main.instance.kFontName, "@");
        atLabel.alignment = FLabelAlignment.Right;
        // Same placement as the first "@", using the second handle label that labels now holds.
        atLabel.x = labels.x - labels.textRect.width / 2.0f;
        atLabel.y = Main.instance.height * 0.532f;
        AddChild(atLabel);


           
        //
        // sprites
        //
        FSprite spr = new FSprite("TwirliebirdPose1");
        // The pose sprites sit in the free space: left of the first credit block, right of it, and
        // centred below the second block.
        spr.x = Futile.screen.width * 0.2f;
        spr.y = Main.instance.height * 0.777f;
        AddChild(spr);

        spr = new FSprite("TwirliebirdPose2");
        spr.x = Futile.screen.width * 0.8f;
        spr.y = Main.instance.height * 0.707f;
        AddChild(spr);

        spr = new FSprite("TwirliebirdPose3");
        spr.x = Futile.screen.halfWidth;
        spr.y = Main.instance.height * 0.45f;
        AddChild(spr);
	}
	
	//
	// Handlers
	//
	private void HandleBackButtonSignalRelease(FButton button) {
      Main.instance.GoToPage(PageType.MainPage, null, null);
	}


	protected void HandleResize(bool wasOrientationChange) {

    }
	
	protected void HandleUpdate() {

    }
}
