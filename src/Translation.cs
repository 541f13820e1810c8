/*
 * Fills the menu, level-select and in-game texts with the selected language. Each dictionary is
 * indexed as [row, language], with one row per text and four language columns. ChangeLanguage
 * reads the language index from GlobalManager and gives list entry i the string in row i, so the
 * list order set in the Inspector must match the row order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Translation : MonoBehaviour {

	public static Translation Instance;

	[SerializeField] private List<Text> menuWords = new List<Text>();
	[SerializeField] private List<Text> levelsWords = new List<Text>();
	[SerializeField] private List<Text> gameWords = new List<Text>();

	//[,];  by  [Object, Language]
	public string[,] menuDictionary = new string[,]{        //{is a row;
		{ "play", "gioca", "joaca", "НОВАЯ ИГРА"},
		{ "score", "punteggio", "scor", "СТАТИСТИКА"},
		{ "credits", "crediti", "???", "???"},
		{ "levels", "livelli", "niveluri", "УРОВНИ"},
		{ "endless", "infinito", "infinit", "БЕСКОНЕЧНЫЙ"},
		{ "time", "tempo", "timp", "ТАЙМЕР"},
		{ "back", "indietro", "inapoi", "НАЗАД"},
		{ "Complete\nlevel 6", "Completa il\nlivello 6", "Treci\nnivelul 6", "ПРОЙДИ\n6 УРОВЕНЬ"},
		{ "Score 999", "Fai 999", "Fa 999", "НАБИРАЙ 999"},
		{ "levels", "livelli", "niveluri", "УРОВНИ"},
		{ "endless", "infinito", "infinit", "БЕСКОНЕЧНЫЙ"},
		{ "time", "tempo", "timp", "ТАЙМЕР"},
		{ "back", "indietro", "inapoi", "НАЗАД"},
		{ "reset", "resetta", "reseteaza", "СБРОС"},
		{ "are you sure?", "sei sicuro?", "esti increzut?", "ТЫ УВЕРЕН?"},
		{ "Yes", "Si", "Da", "ДА"},
		{ "No", "No", "Nu", "НЕТ"},
		{ "50 Sec.", "50 Sec.", "50 Sec.", "50 СЕК."},
		{ "100 Sec.", "100 Sec.", "100 Sec.", "100 СЕК."},
		{ "50 Sec.", "50 Sec.", "50 Sec.", "50 СЕК."},
		{ "100 Sec.", "100 Sec.", "100 Sec.", "100 СЕК."},
		{ "back", "indietro", "inapoi", "НАЗАД"},
		{ "back", "indietro", "inapoi", "НАЗАД"},
		{ "reset", "resetta", "reseteaza", "СБРОС"},
		{ "are you sure?", "sei sicuro?", "esti increzut?", "ТЫ УВЕРЕН?"},
		{ "Yes", "Si", "Da", "ДА"},
		{ "No", "No", "Nu", "НЕТ"},
		{ "back", "indietro", "inapoi", "НАЗАД"},

		{ "buy", "compra", "cumpara", "КУПИТЬ"},
		{ "buy", "compra", "cumpara", "КУПИТЬ"},
		{ "buy", "compra", "cumpara", "КУПИТЬ"},
	};
	/// <summary>
	/// Rows line up with levelsWords by index, so a fourth text would need a fourth row.
	/// </summary>
	public string[,] levelDictionary = new string[,]{
		{ "Select Level", "Seleziona livello", "Selectioneaza Nivelul", "ВЫБЕРИТЕ УРОВЕНЬ"},
		{ "back", "indietro", "inapoi", "НАЗАД"},
		{ "available soon", "presto disponibile", "disponibil in scurt timp", "ДОСТУПНЫ В БЛИЖАЙШЕЕ ВРЕМЯ"},
	};
	/// <summary>
	/// Rows line up with gameWords by index, so these eleven rows cover at most eleven texts.
	/// </summary>
	public string[,] gameDictionary = new string[,]{
		{ "resume", "continua", "continua", "ПРОДОЛЖИТЬ"},
		{ "restart", "ricomincia", "restart", "НАЧАТЬ ЗАНОВО"},
		{ "quit", "esci", "inchide", "ВЫЙТИ"},
		{ "continue", "riprendi", "continua", "???"},
		{ "Game Over", "Partita Finita ", "Jocul Terminat", "ИГРА ОКОНЧЕНА"},
		{ "Next Level", "Prossimo Livello", "Nivelul Urmator", "СЛЕДУЮЩИЙ УРОВЕНЬ"},
		{ "Play Again", "Gioca di Nuovo", "Joaca din Nou", "НАЧАТЬ ЗАНОВО"},
		{ "quit", "chiudi", "inchide", "ВЫЙТИ"},
		{ "New Record", "Nuovo Record", "Record Nou", "НОВЫЙ РЕКОРД!"},
		{ "You Scored", "Hai fatto", "Ai facut", "ТЫ НАБРАЛ"},
		//searching internet connection
		{ "Searching for\ninternet connection...", "Connessione in corso...", "Conexiune in curs...", "ПОИСК ИНТЕРНЕТ-СОЕДИНЕНИЯ"},
	};


	private void Awake() {
		Instance = this;
	}

	public void ChangeLanguage() {
		//of text vector
		for (int i = 0; i < menuWords.Count; ++i) {
			// Null list slots are skipped but still use up their row, which keeps every later text
			// on its own row.
			if (menuWords[i] != null) {
				// The language index must be 0 to 3, and a list longer than the dictionary's row
				// count would index past the array and throw.
				menuWords[i].text = menuDictionary[i, GlobalManager.Instance.GetLanguageSelected()];
			}
		}
		for (int i = 0; i < levelsWords.Count; ++i) {
			if (levelsWords[i] != null) {
				levelsWords[i].text = levelDictionary[i, GlobalManager.Instance.GetLanguageSelected()];
			}
		}
		for (int i = 0; i < gameWords.Count; ++i) {
			if (gameWords[i] != null) {
				gameWords[i].text = gameDictionary[i, GlobalManager.Instance.GetLanguageSelected()];
			}
		}
	}
}
