// The host's part: the scene as the Unity scene holds it, built in code. The canvas and the
// prefabs' root are made inactive; the host activates the canvas.
using System;
using System.Linq;
using Honeti;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene
{
    /// <summary>
    /// Every page is placed at this point by AddPage; x is derived from the screen width and y is
    /// fixed at 960.
    /// </summary>
    static readonly Vector3 Centre = new Vector3(UnityEngine.Screen.width / 2, 960, 0);
    /// <summary>
    /// These three sprite instances are created once and shared. The same objects go into the
    /// initial star images and into the emptyStar, halfStar and fullStar fields of TablesEntry,
    /// Learn and TestSummary. Host.Shown prints a sprite by its name, so they appear as "(star
    /// empty)" and so on.
    /// </summary>
    static readonly Sprite EmptyStar = Named("star empty"), HalfStar = Named("star half"), FullStar = Named("star full");

    /// <summary>
    /// Sprites here carry only a name. Host.Shown prints that name in parentheses, plus the fill
    /// amount when it is under 1.
    /// </summary>
    static Sprite Named(string name) => new Sprite { name = name };

    /// <summary>
    /// Each object is parented first and then given its active state. Objects are active unless
    /// told otherwise; AddPage passes false for every page except START.
    /// </summary>
    static GameObject Child(string name, Transform parent, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Each component gets its own GameObject named after it. Host.Find matches on that GameObject
    /// name, so the name passed here is what a "tap" or "type" command uses.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component => Child(name, parent).AddComponent<T>();

    static Text AddLabel(string name, Transform parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A null sprite, as for dice and languageImage, makes Host.Shown print nothing for the image
    /// until a sprite is assigned.
    /// </summary>
    static Image AddImage(string name, Transform parent, Sprite sprite)
    {
        var image = Add<Image>(name, parent);
        image.sprite = sprite;
        return image;
    }

    /// <summary>A button named after the method it calls, with a fixed argument when given one.</summary>
    static Button AddButton(string name, Transform parent, string label, Object target, string method, params object[] argument)
    {
        // The caption lives on a child Text named "label". For a button, Host.Describe joins the
        // visible texts of its children into one line, so the child is not listed separately.
        var button = Add<Button>(name, parent);
        AddLabel("label", button.transform, label);
        // With no target the button gets no persistent listener. The answer buttons on the learn
        // and test pages are built this way.
        if (target == null)
            return button;
        // Only the first extra argument is used. For example, the keyboard passes one digit and
        // ChangeMode passes 0 or 1.
        if (argument.Length == 0)
            button.onClick.AddPersistentListener(target, method);
        else
            button.onClick.AddPersistentListener(target, method, argument[0]);
        return button;
    }

    /// <summary>A toggle that hands itself to the method when its value changes.</summary>
    static Toggle AddToggle(string name, Transform parent, string label, Object target, string method)
    {
        var toggle = Add<Toggle>(name, parent);
        AddLabel("label", toggle.transform, label);
        // The listener is given the toggle itself, so the called method can read which toggle
        // changed and its isOn.
        if (target != null)
            toggle.onValueChanged.AddPersistentListener(target, method, toggle);
        return toggle;
    }

    /// <summary>
    /// Each button's GameObject name equals the method it calls. For example, ("BeginTest", "Test")
    /// makes a button named BeginTest labelled Test, reached with "tap BeginTest".
    /// </summary>
    static void AddButtons(Transform parent, Object target, params (string method, string label)[] buttons)
    {
        foreach (var (method, label) in buttons)
            AddButton(method, parent, label, target, method);
    }

    static InputField AddField(string name, Transform parent, Object target, string method)
    {
        var field = Add<InputField>(name, parent);
        // The shown text is an empty child Text named "text". Host.Describe prints an InputField
        // as "name: [text]" and does not descend into it.
        field.textComponent = AddLabel("text", field.transform, "");
        // Host's "type" command sets the text and then invokes onEndEdit, so the method receives
        // the field with its new text already in place.
        field.onEndEdit.AddPersistentListener(target, method, field);
        return field;
    }

    static T AddPage<T>(string name, Transform pages, bool active = false) where T : Page
    {
        // Pages start inactive unless asked otherwise, and all share the Centre position.
        var page = Child(name, pages, active);
        page.transform.position = Centre;
        return page.AddComponent<T>();
    }

    /// <summary>
    /// The I18NText sits on the same GameObject as the Text it is built from.
    /// </summary>
    static I18NText Translated(Text text) => text.gameObject.AddComponent<I18NText>();

    static Keyboard AddKeyboard(Transform parent)
    {
        var keyboard = Add<Keyboard>("keyboard", parent);
        // This adds ten buttons named OnNumberClicked0 to OnNumberClicked9. Each calls
        // OnNumberClicked with its digit, so "tap OnNumberClicked7" passes 7.
        for (int digit = 0; digit <= 9; digit++)
            AddButton("OnNumberClicked" + digit, keyboard.transform, digit.ToString(), keyboard, "OnNumberClicked", digit);
        AddButton("OnBackspace", keyboard.transform, "<-", keyboard, "OnBackspace");
        AddButton("OnAccept", keyboard.transform, "OK", keyboard, "OnAccept");
        return keyboard;
    }

    /// <summary>The quit or reset dialog: Yes shows the negative text, No the positive one.</summary>
    static TestQuitWarning AddQuitWarning(Transform parent)
    {
        var warning = Add<TestQuitWarning>("quitWarning", parent);
        // The dialog starts hidden.
        warning.gameObject.SetActive(false);
        warning.questionsText = Translated(AddLabel("question", warning.transform, ""));
        // The button itself has no Text, so the first Text found, inactive ones included, is its
        // "label" child. Note the pairing: YesBtn's label becomes negativeText and NoBtn's label
        // becomes positiveText.
        warning.negativeText = Translated(AddButton("YesBtn", warning.transform, "", warning, "YesBtn").GetComponentsInChildren<Text>(true)[0]);
        warning.positiveText = Translated(AddButton("NoBtn", warning.transform, "", warning, "NoBtn").GetComponentsInChildren<Text>(true)[0]);
        return warning;
    }

    /// <summary>
    /// Five images, all named "star". When they print the same line, Host.Screen collapses them
    /// into one line ending in "(x5)".
    /// </summary>
    static Image[] AddStars(Transform parent, Sprite sprite) =>
        Enumerable.Range(0, 5).Select(i => AddImage("star", parent, sprite)).ToArray();

    /// <summary>Builds the canvas with its pages (only START active) and the prefabs' root.</summary>
    public static (GameObject canvas, GameObject prefabs) Build()
    {
        // The templates live under an inactive root outside the canvas. Pages only receive
        // references to them.
        var prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        var operation = Add<Operation>("operation", prefabs.transform);
        operation.animator = operation.gameObject.AddComponent<Animator>();
        operation.firstText = AddLabel("firstText", operation.transform, "");
        operation.secondText = AddLabel("secondText", operation.transform, "");
        operation.questionMark = AddLabel("questionMark", operation.transform, "?").transform;
        var written = Add<WrittenOperation>("writtenOperation", prefabs.transform);
        written.animator = written.gameObject.AddComponent<Animator>();
        written.operationText = AddLabel("operationText", written.transform, "");
        // answerInput is a bare holder; answerText sits beneath it rather than on the written
        // operation's root.
        written.answerInput = Child("answerInput", written.transform).transform;
        written.answerText = AddLabel("answerText", written.answerInput, "");
        var dice = AddImage("dice", prefabs.transform, null);
        var correctEntry = AddLabel("correctAnswerEntry", prefabs.transform, "").transform;
        var wrongEntry = AddLabel("wrongAnswerEntry", prefabs.transform, "").transform;
        var separator = AddImage("separator", prefabs.transform, Named("separator")).transform;
        var tablesEntry = Add<TablesEntry>("tablesEntry", prefabs.transform);
        tablesEntry.equation = AddLabel("equation", tablesEntry.transform, "");
        tablesEntry.stars = AddStars(tablesEntry.transform, EmptyStar);
        (tablesEntry.emptyStar, tablesEntry.halfStar, tablesEntry.fullStar) = (EmptyStar, HalfStar, FullStar);
        // This is a list of three references to the one Operation template. Learn and Test are
        // given the same list.
        var operations = new[] { operation, operation, operation }.ToList();

        var canvas = new GameObject("canvas");
        // The canvas stays inactive while its fields are filled. Host activates it only after
        // Build returns.
        canvas.SetActive(false);
        // App's Awake reads settings.json and profile.json from Application.persistentDataPath,
        // which Host sets before calling Build.
        Add<App>("App", canvas.transform);
        Add<I18N>("I18N", canvas.transform);
        var gui = canvas.AddComponent<GUIManager>();
        gui.pagesHolder = Child("pages", canvas.transform).transform;
        // The input block starts inactive. Host.Settle counts a frame as still only while this
        // object is inactive.
        gui.inputBlock = Child("inputBlock", canvas.transform, false);
        gui.animationSpeed = 3;
        var pages = gui.pagesHolder;
        // Every LanguageCode value gets one flag on the menu and one button on the languages page.
        var languages = Enum.GetValues<LanguageCode>();

        // START is the only page built active. Host.CurrentPage takes a loaded active page, or
        // else the first active one.
        var menu = AddPage<MainMenu>("START", pages, true);
        gui.startPage = menu;
        menu.multiplicationAppTitle = AddLabel("multiplicationAppTitle", menu.transform, "Multiplication tables").gameObject;
        menu.divisionAppTitle = AddLabel("divisionAppTitle", menu.transform, "Division tables").gameObject;
        menu.percent = AddLabel("percent", menu.transform, "");
        menu.stars = AddStars(menu.transform, Named("star"));
        menu.languageImage = AddImage("languageImage", menu.transform, null);
        menu.flags = languages.Select(code => new FlagDictionary { language = code, flag = Named("flag " + code) }).ToList();
        menu.textureToShare = new Texture2D();
        menu.bundleId = "com.example.tables";
        AddButtons(menu.transform, menu, ("Learn", "Learn"), ("BeginTest", "Test"), ("Tables", "Tables"), ("Settings", "Settings"),
            ("Languages", "Languages"), ("Share", "Share"), ("Rate", "Rate"), ("WebLink", "Web page"), ("AppInfo", "About"));

        var settings = AddPage<Settings>("SETTINGS", pages);
        AddLabel("pageTitle", settings.transform, "Settings");
        // The button names carry the argument: ChangeMode0 passes 0 and is labelled Division, and
        // ChangeMode1 passes 1 and is labelled Multiplication.
        settings.modes.Add(AddButton("ChangeMode0", settings.transform, "Division", settings, "ChangeMode", 0).transform);
        settings.modes.Add(AddButton("ChangeMode1", settings.transform, "Multiplication", settings, "ChangeMode", 1).transform);
        settings.modes.ForEach(mode => mode.gameObject.AddComponent<Animator>());
        // There are eleven toggles per factor, from firstFactor0 to firstFactor10. The AppSettings
        // defaults list only 1 to 10.
        for (int number = 0; number <= 10; number++)
            settings.firstFactor.Add(AddToggle("firstFactor" + number, settings.transform, number.ToString(), settings, "FirstFactorChanged"));
        for (int number = 0; number <= 10; number++)
            settings.secondFactor.Add(AddToggle("secondFactor" + number, settings.transform, number.ToString(), settings, "SecondFactorChanged"));
        settings.productFromInput = AddField("productFromInput", settings.transform, settings, "CheckProductFrom");
        settings.productToInput = AddField("productToInput", settings.transform, settings, "CheckProductTo");
        settings.timeForAnswerInput = AddField("timeForAnswerInput", settings.transform, settings, "ChangeTimeForAnswer");
        settings.percentToWrittenLearn = AddField("percentToWrittenLearn", settings.transform, settings, "ChangeWrittenLearnPercent");
        // This toggle is built with no listener. The next line adds one that passes a checkmark
        // image instead of the toggle.
        settings.turnAdsOff = AddToggle("turnAdsOff", settings.transform, "Ads off", null, null);
        settings.turnAdsOff.onValueChanged.AddPersistentListener(settings, "TurnAddsOff", AddImage("checkmark", settings.turnAdsOff.transform, null));
        settings.testWrittenAnswers = AddToggle("testWrittenAnswers", settings.transform, "Written test answers", settings, "TestWrittenAnswer");
        AddButton("ResetProgress", settings.transform, "Reset progress", settings, "ResetProgress");
        AddButton("ReturnBtn", settings.transform, "Back", settings, "ReturnBtn");
        settings.settingsError = Add<Warning>("settingsError", settings.transform);
        settings.settingsError.gameObject.SetActive(false);
        settings.settingsError.warningText = AddLabel("warningText", settings.settingsError.transform, "");
        settings.settingsError.textTranslation = Translated(settings.settingsError.warningText);
        // The OK button calls SetActive(false) on the error's own GameObject, hiding it directly
        // rather than through a Warning method.
        AddButton("SetActive", settings.settingsError.transform, "OK", settings.settingsError.gameObject, "SetActive", false);
        settings.quitWarning = AddQuitWarning(settings.transform);
        settings.toggleInActiveColor = new Color(0.5f, 0.5f, 0.5f, 1);
        settings.white = new Color(1, 1, 1, 1);
        settings.blue = new Color(0, 0.4f, 1, 1);

        // The page's GameObject name is what Host prints in the "== NAME ==" header.
        var languagesPage = AddPage<Languages>("JĘZYKI", pages);
        foreach (var code in languages)
        {
            // The language is passed as the enum's string, not as the enum value.
            var button = AddButton("ChangeLanguage" + code, languagesPage.transform, code.ToString(), languagesPage, "ChangeLanguage", code.ToString());
            // Each language button holds a hidden checkmark, and the page receives the
            // code-to-checkmark pairs to toggle.
            var checkmark = AddImage("checkmark", button.transform, Named("checkmark")).gameObject;
            checkmark.SetActive(false);
            languagesPage.checkmarks.Add(new LanguageCheckmark { languageCode = code, checkmark = checkmark });
        }
        AddButton("ReturnBtn", languagesPage.transform, "Back", languagesPage, "ReturnBtn");

        var table = AddPage<Table>("Tablice", pages);
        for (int number = 1; number <= 10; number++)
        {
            // This creates toggles ChangeNumber1 to ChangeNumber10, each with an Animator. The
            // toggle for 1 is the initial chosenToggle.
            var toggle = AddToggle("ChangeNumber" + number, table.transform, number.ToString(), table, "ChangeNumber");
            toggle.gameObject.AddComponent<Animator>();
            if (number == 1)
                table.chosenToggle = toggle;
        }
        table.progressText = AddLabel("progressText", table.transform, "Progress");
        table.progressImage = AddImage("progressImage", table.transform, Named("progress"));
        table.leftHolder = Child("leftHolder", table.transform).transform;
        // The equation template is the tablesEntry from the prefabs root, not a child of this
        // page.
        table.equationText = tablesEntry.transform;
        table.toggleTextOffColor = new Color(0.5f, 0.5f, 0.5f, 1);
        AddButton("ReturnBtn", table.transform, "Back", table, "ReturnBtn");

        var learn = AddPage<Learn>("NAUKA", pages);
        var learnAnimator = learn.gameObject.AddComponent<Animator>();
        // The "Correct" animation calls three methods in time order: ChangeOperation at 0.2,
        // UpdateStars at 0.3 and AnimationEnd at 0.5. "Wrong" calls only ResetOperationColor at
        // 0.3.
        learnAnimator.AddEvent("Correct", 0.2f, "ChangeOperation");
        learnAnimator.AddEvent("Correct", 0.3f, "UpdateStars");
        learnAnimator.AddEvent("Correct", 0.5f, "AnimationEnd");
        learnAnimator.AddEvent("Wrong", 0.3f, "ResetOperationColor");
        // The "^lesson" text is paired with an I18NText on the same object, held as nText.
        learn.pageTitle = AddLabel("pageTitle", learn.transform, "^lesson");
        learn.nText = Translated(learn.pageTitle);
        learn.sessionNumber = AddLabel("sessionNumber", learn.transform, "");
        learn.questionCounter = AddLabel("questionCounter", learn.transform, "");
        learn.starsHolder = Child("starsHolder", learn.transform).transform;
        learn.stars = AddStars(learn.starsHolder, EmptyStar);
        (learn.emptyStar, learn.fullStar) = (EmptyStar, FullStar);
        learn.cubesHolder = Add<Image>("cubesHolder", learn.transform).transform;
        learn.diceImage = dice;
        // Ten cube sprites are named "cube 1" to "cube 10".
        learn.cubes = Enumerable.Range(1, 10).Select(n => Named("cube " + n)).ToList();
        learn.operationHolder = Child("operationHolder", learn.transform).transform;
        learn.operations = operations;
        learn.writtenOperation = written;
        learn.predefinedAnswers = Child("predefinedAnswers", learn.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            // The four answer buttons have no listener and an empty caption. Their Animator's last
            // trigger is shown by Host after the label, as "<trigger>".
            var answer = AddButton("Answer" + i, learn.predefinedAnswers, "", null, null);
            answer.gameObject.AddComponent<Animator>();
            learn.availabeAnswers.Add(new Btn { availableAnswer = answer });
        }
        learn.keyboard = AddKeyboard(learn.transform);
        learn.nextButton = AddButton("NextQuestion", learn.transform, "^next", learn, "NextQuestion");
        // nextButtonText is the button's "label" child, the first Text beneath it.
        learn.nextButtonText = learn.nextButton.GetComponentsInChildren<Text>(true)[0];
        AddButton("ReturnBtn", learn.transform, "Back", learn, "ReturnBtn");

        var learnSummary = AddPage<LearnSummary>("NAUKA WYNIK", pages);
        learnSummary.pageTitleHolder = AddLabel("pageTitle", learnSummary.transform, "Lesson summary");
        learnSummary.starsHolder = AddStars(learnSummary.transform, Named("star")).ToList();
        // The message block starts hidden, with messageProgress inside it.
        learnSummary.message = Child("message", learnSummary.transform, false);
        learnSummary.messageProgress = AddLabel("messageProgress", learnSummary.message.transform, "");
        var content = Child("content", learnSummary.transform);
        learnSummary.pageContent.Add(content);
        learnSummary.correctAnswers = AddLabel("correctAnswers", content.transform, "");
        learnSummary.wrongAnswers = AddLabel("wrongAnswers", content.transform, "");
        AddButtons(content.transform, learnSummary, ("AnswersList", "Answers"), ("RepateTest", "Learn again"), ("ReturnBtn", "Menu"));

        var testStart = AddPage<TestStart>("TEST START", pages);
        AddLabel("info", testStart.transform, "10 questions, each against the clock");
        AddButton("TestQuestion", testStart.transform, "Start", testStart, "TestQuestion");
        AddButton("ReturnBtn", testStart.transform, "Back", testStart, "ReturnBtn");

        var test = AddPage<Test>("TEST", pages);
        test.pageTitle = AddLabel("pageTitle", test.transform, "^test");
        test.nText = Translated(test.pageTitle);
        test.questionNumber = AddLabel("questionNumber", test.transform, "");
        // Host prints the slider value to one decimal. During Settle it leaves the value out, so a
        // ticking timer does not stop the screen from settling.
        test.timer = Add<Slider>("timer", test.transform);
        test.questionHolder = Child("questionHolder", test.transform).transform;
        test.answersPanel = Child("answersPanel", test.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            var answer = AddButton("Answer" + i, test.answersPanel, "", null, null);
            // Test answer buttons carry a Shadow instead of the Animator used on the learn page.
            answer.gameObject.AddComponent<Shadow>();
            test.availabeAnswers.Add(answer);
        }
        test.keybordPanel = AddKeyboard(test.transform);
        test.operations = operations;
        test.writtenOperation = written;
        AddButton("ReturnBtn", test.transform, "Quit", test, "ReturnBtn");
        test.testQuitWarning = AddQuitWarning(test.transform);

        var testSummary = AddPage<TestSummary>("TEST WYNIK", pages);
        testSummary.pageTitleHolder = AddLabel("pageTitle", testSummary.transform, "Test summary");
        testSummary.textTranslation = Translated(testSummary.pageTitleHolder);
        testSummary.starsHolder = AddStars(testSummary.transform, EmptyStar).ToList();
        (testSummary.emptyStar, testSummary.halfStar, testSummary.fullStar) = (EmptyStar, HalfStar, FullStar);
        testSummary.correctAnswers = AddLabel("correctAnswers", testSummary.transform, "");
        testSummary.wrongAnswers = AddLabel("wrongAnswers", testSummary.transform, "");
        AddButtons(testSummary.transform, testSummary, ("AnswersList", "Answers"), ("RepateTest", "Test again"), ("ReturnBtn", "Menu"));

        var answersPage = AddPage<TestAnswersList>("TEST LISTA ODPOWIEDZI", pages);
        answersPage.pageTitleHolder = AddLabel("pageTitle", answersPage.transform, "");
        answersPage.textTranslation = Translated(answersPage.pageTitleHolder);
        answersPage.answersList = Add<ScrollRect>("answersList", answersPage.transform);
        answersPage.answersHolder = Child("answersHolder", answersPage.answersList.transform).transform;
        // Host prints a Scrollbar only as "(scrollbar)".
        answersPage.scrollbar = Add<Scrollbar>("scrollbar", answersPage.transform);
        (answersPage.correctAnswerEntry, answersPage.wrongAnswerEntry, answersPage.separator) = (correctEntry, wrongEntry, separator);
        AddButton("ReturnBtn", answersPage.transform, "Back", answersPage, "ReturnBtn");

        // The about page reuses the TestStart component, and its Back button calls that
        // component's ReturnBtn.
        var appInfo = AddPage<TestStart>("APPINFO", pages);
        AddLabel("info", appInfo.transform, "Multiplication and division tables");
        AddButton("ReturnBtn", appInfo.transform, "Back", appInfo, "ReturnBtn");
        return (canvas, prefabs);
    }
}
