/*
 * Shows news entries one at a time. Start registers the instance, configures the infobox, adds
 * older, newer and close buttons, takes the array from CoreNewsManager.news and shows index 0 (the
 * field's default). ShowNews destroys the previous entry's paragraph texts, then creates one text
 * per paragraph. Older moves to the next higher index and Newer to the next lower one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoreUINewsInfoboxContent : CoreUIInfoboxContent {

    public static CoreUINewsInfoboxContent instance;

    public CoreUITextSetter dateText;
    public RectTransform contentContainer;

    private CoreUITextButton olderButton;
    private CoreUITextButton newerButton;

    private int currentNewsIndex;
    private List<CoreUITextSetter> paragraphTexts = new List<CoreUITextSetter>();
    private CoreNewsEntry[] news;

    public void Start() {
        instance = this;
        Init();
        infobox.gameObject.name = "NewsInfobox";
        infobox.SetOptions(false, false, true, true, true, true, true, true);
        infobox.SetRelativePosition(0.1f, 0.1f, 0.9f, 0.9f);

        infobox.titleTextSetter.SetTermText("core_news_notification");
        olderButton = infobox.AddTextButton("<", OlderButtonClick, false, true);
        newerButton = infobox.AddTextButton(">", NewerButtonClick, false, true);
        infobox.AddTermTextButton("core_system", "close", infobox.Close, true, true);

        
        news = CoreNewsManager.news;
        ShowNews(currentNewsIndex);

    }

    public void OnDestroy() {
        instance = null;
    }

    private void ShowNews(int index) {
        for(int i = 0; i < paragraphTexts.Count; i++) {
            Destroy(paragraphTexts[i].gameObject);
        }
        paragraphTexts.Clear();

        // Out-of-range indexes, including any index when the array is empty, show a message and
        // return, leaving currentNewsIndex and the button states unchanged.
        if(index < 0 || index > news.Length - 1) {
            dateText.SetNormalText("No news available");
            return;
        }

        currentNewsIndex = index;
        CoreNewsEntry newsEntry = news[index];
        // Example: index 0 of 3 entries gives "1/3 - " followed by the date.
        dateText.SetNormalText((currentNewsIndex + 1) + "/" + news.Length + " - " + newsEntry.date);

        for(int i = 0; i < newsEntry.paragraphs.Length; i++) {
            CoreUITextSetter newText = CoreUISupplier.InstantiateObject<CoreUITextSetter>(CoreUILayout.coreUITermText, contentContainer, false);
            newText.SetNormalText(newsEntry.paragraphs[i].text);
            paragraphTexts.Add(newText);
        }

        CheckButtons();
    }

    private void CheckButtons() {
        // Example with 3 entries at index 0: newer is disabled and older is enabled; at index 2 it
        // is the reverse.
        newerButton.interactable = currentNewsIndex > 0;
        olderButton.interactable = currentNewsIndex < news.Length - 1;
    }

    private void OlderButtonClick() {
        ShowNews(currentNewsIndex + 1);
    }

    private void NewerButtonClick() {
        ShowNews(currentNewsIndex - 1);
    }
}
