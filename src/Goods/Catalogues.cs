/*
 * A Unity initializer that owns every Catalogue, keyed by its subject. The source tables are
 * either injected as decoded hashtables or decoded from the serialized TextAssets when nothing was
 * injected. Inject builds the catalogues at once. Initialize does the same through a coroutine
 * that sets Finished in the same frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Goods {
  /// <summary>
  /// Provides access to catalogues.
  /// </summary>
  public class Catalogues : Initializer {
    /// <summary>
    /// These JSON text assets are decoded only when no list was injected before Init runs.
    /// </summary>
    [SerializeField]
    private List<TextAsset> inventories = new List<TextAsset>();
    private List<Hashtable> inventoryJsons;
    private Dictionary<string, Catalogue> catalogues;
    private bool finished;

    public void Inject(List<Hashtable> list) {
      inventoryJsons = list;
      Init();
    }

    public override Coroutine Initialize() {
      return StartCoroutine("LoadInventories");
    }

    public override bool Finished {
      get {
        return finished;
      }
    }

    private void Init() {
      if (inventoryJsons == null) {
        inventoryJsons = new List<Hashtable>(inventories.Count);
        foreach (TextAsset inventory in inventories) {
          inventoryJsons.Add((Hashtable)JSON.JsonDecode(inventory.text));
        }
      }
      // Every Init discards and rebuilds all catalogues, so a later Initialize recreates the
      // Catalogue objects from the already injected list.
      catalogues = new Dictionary<string, Catalogue>();
      foreach (var json in inventoryJsons) {
        Catalogue c = new Catalogue(json);
        // Dictionary.Add throws ArgumentException when two sources share a subject.
        catalogues.Add(c.Subject, c);
      }
    }

    private IEnumerator LoadInventories() {
      Init();
      finished = true;
      yield break;
    }

    /// <summary>
    /// A missing subject, or a call before any Init, logs an error and returns null.
    /// </summary>
    public Catalogue GetCatalogue(string subject) {
      if (catalogues != null && catalogues.ContainsKey(subject)) {
        return catalogues[subject];
      } else {
        Debug.LogError("Catalogue " + subject + " not found!");
        return null;
      }
    }
  }
}
