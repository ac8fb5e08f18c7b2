/*
 * An initializer that loads the game configuration before the catalogues are built. Without a
 * connection it builds the catalogues from the bundled text assets. Otherwise it requests
 * "game_config"; if the download fails or cannot be parsed, it falls back to a copy cached in
 * PlayerPrefs under "__data". ParseData routes core values, spinner config and character stats to
 * their owners and injects the other tables as catalogues. Every path then rebuilds the upgrade
 * levels through UpdateValues. If the loaded core values raised the game version, a store redirect
 * is shown. Finished turns true only after all of this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Goods;
using UnityEngine;

public class UpdateSets : Initializer {

  private bool finished = false;

  [SerializeField]
  private Catalogues catalogues;

  [SerializeField]
  private GameObject storeRedirect;

  public override bool Finished {
    get {
      return finished;
    }
  }

  public override Coroutine Initialize() {
    if (!PingServer.hasConnection) {
      Debug.Log("Skipping CMS");
      catalogues.Initialize();
      UpdateValues();
      finished = true;
      return null;
    }

    var callback = new Action<Web.ResponseCode, Hashtable>(OnConfigLoaded);
    Web.Invoke<Hashtable>("game_config", string.Empty, callback, Web.RequestMethod.GET);
    
    // The coroutine checks every frame until OnConfigLoaded sets finished, so whoever waits on it
    // waits through the whole web request.
    return StartCoroutine("WaitUntilFinished");
  }

  IEnumerator WaitUntilFinished() {
    while (!finished) {
      yield return null;
    }
    yield break;
  }

  private void OnConfigLoaded(Web.ResponseCode code, Hashtable data) {
    // The version is captured before parsing because GameCore.Set inside ParseData may replace it,
    // and the later comparison looks for a newer version.
    var currentVersion = (int)MazeRunner.GameCore.VERSION;

    try {
      // Error processing the data. Determine the next action.
      if (data != null && (code == Web.ResponseCode.OK)) {
        try {
          ParseData(data);
        } catch {
          // A parse failure is handled like a failed download, so the cached copy is tried.
          data = null;
        }
      } else {
        data = null;
      }

      if (data != null) {
        Debug.Log("Successfully downloaded configuration.");
        // Only a download that parsed without error overwrites the cache.
        PlayerPrefs.SetString("__data", JSON.ToJson(data));
      } else {
        Debug.LogError("Error downloading configuration. Loading configuration from player prefs.");
        string serialized = PlayerPrefs.GetString("__data", null);
        data = string.IsNullOrEmpty(serialized) ? null : JSON.ToObject<Hashtable>(serialized);
        if (data != null) {
          try {
            ParseData(data);
          } catch {
            data = null;
          }
        }
      }
    } catch (Exception e) {
      data = null;
      Debug.LogWarning("Unknonw error while downloading data\n" + e.ToString());
    }

    // When neither the download nor the cache parsed, the catalogues are built from the bundled
    // assets. Otherwise Inject has already built them.
    if (data == null) {
      catalogues.Initialize();
    }

    UpdateValues();

    if ((int)MazeRunner.GameCore.VERSION > currentVersion) {
      storeRedirect.SetActive(true);
      storeRedirect.GetComponentInChildren<UIButton>().onClick += this.OnRedirect;
    }

    finished = true;
  }

  private void OnRedirect() {
    Application.OpenURL(MazeRunner.GameCore.APPSTORE_URL);
    Application.Quit();
  }

  /// <summary>
  /// Upgrades are sorted into sets and their levels are rebuilt, so every upgrade owned matches the
  /// current catalogue.
  /// </summary>
  private void UpdateValues() {
    Catalogue catalogue = Hierarchy.GetComponentWithTag<Catalogues>("Catalogues").GetCatalogue(Keys.SUBJECT_UPGRADES);
    var products = new List<Product>(catalogue);
    
    var upgrades = new List<Upgrade>();
    foreach (Product product in products) {
      upgrades.Add(product as Upgrade);
    }

    var sets = UpgradeSet.SortIntoSets(upgrades);
    foreach (var set in sets) {
      UpdateSet(set);
    }
  }

  /// <summary>
  /// Reads the stored level for the set's category, clears that achievement and the same name
  /// without "level_", then gifts the first startingLevel upgrades in set order. For example,
  /// "level_speed" at 3 clears "level_speed" and "speed", then gifts upgrades 0 to 2.
  /// </summary>
  private void UpdateSet(UpgradeSet set) {
    int startingLevel =(int)WalletHelper.Wallet.GetAchievement(set.Category);
    WalletHelper.Wallet.ResetAchievement(set.Category);
    WalletHelper.Wallet.ResetAchievement(set.Category.Replace("level_",""));
    int i = 0;
    foreach (Upgrade upgrade in set) {
      if(i < startingLevel) {
        WalletHelper.Wallet.Gift(upgrade);
      }
      ++i;
    }
  }

  /// <summary>
  /// Null values are skipped and three special keys go to their owners. Every other value must be a
  /// hashtable and becomes a catalogue source; any other type throws InvalidCastException. Entries
  /// handled before such an exception stay applied, but Inject is not reached.
  /// </summary>
  private void ParseData(Hashtable data) {
    var subjectKeyValues = new List<Hashtable>();
    foreach (DictionaryEntry entry in data) {
      string key = (string)entry.Key;
      if (entry.Value == null) {
        continue;
      } else if (key == "Core.values") {
        MazeRunner.GameCore.Set(JSON.JSONToObject<MazeRunner.GameCore.SerializedCore>(entry.Value));
      } else if (key == "SpinnerGameAwardConfig") {
        GambleGame.configTable = (Hashtable)entry.Value;
      } else if (key == "Characters.stats") {
        CharacterAssetLibrary.stats = (Hashtable)entry.Value;
      } else {
        subjectKeyValues.Add((Hashtable)entry.Value);
      }
    }
    catalogues.Inject(subjectKeyValues);
  }
}
