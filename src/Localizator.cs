/*
 * Looks up UI text by key in a fixed table. It returns the first of the two strings when the
 * device language is Russian and the second otherwise. A key not found in the table comes back
 * unchanged.
 */
using UnityEngine;

public static class Localizator  {

  public static string s (string s) {
    // Linear search in which the first matching code wins.
    for (int i = 0; i < translations.Length; i++) {
      if (translations[i].code == s) {
        if (Application.systemLanguage == SystemLanguage.Russian) return translations[i].val[0];
        return translations[i].val[1];
      }
    }
    return s;
  }
  /// <summary>
  /// Some values are format strings with a {0} slot, which callers such as GameController.Share
  /// fill in.
  /// </summary>
  public static Trans[] translations = {
      new Trans("hint1", new string[] { "Загружай контейнеры на корабли!", "Load containers to ships!" }),
      new Trans("hint11", new string[] { "Не перегрузи корабль - он может утонуть!", "Don't overload ship - it can get sink!" }),
      new Trans("hint2", new string[] { "Отправь в путь корабль с грузом!", "Send ships with cargo to sea!" }),
      new Trans("hint4", new string[] { "Успей отгрузить больше контейнеров за оставшееся время!", "Try to load as more containers\nas you can for remain time!" }),
      new Trans("levels", new string[] { "Уровни", "Levels" }),
      new Trans("share_text", new string[] { "#selrarel https://ships.example/get", "#selrarel https://ships.example/get" }),
      new Trans("share_title", new string[] { "Морские корабли. Загрузка", "Sea Ships Load" }),
      new Trans("speed", new string[] { "Сложность {0}%", "Difficulty {0}%" }),
      new Trans("level", new string[] { "Уровень {0}", "Level {0}" }),
      };

  /// <summary>
  /// Pairs a key with its strings, Russian at index 0 and English at index 1, matching how s()
  /// reads them.
  /// </summary>
  public class Trans {
    public string code;
    public string[] val;
    public Trans (string _code, string[] _val) {
      code = _code;
      val = _val;
    }
  }
}
