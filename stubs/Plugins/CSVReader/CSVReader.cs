// Stands in for the CSVReader script: splits CSV text into grid[column, row], with one spare column and row.
using System;
using System.Collections.Generic;
using System.Text;

public class CSVReader {
	// Standard quoting: a quoted field may hold commas, line breaks and doubled quotes. Blank lines
	// are skipped; cells past the end of a short line stay null.
	public static string[,] SplitCsvGrid(string csvText) {
		List<List<string>> lines = new List<List<string>>();
		List<string> line = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < csvText.Length; i++) {
			char c = csvText[i];
			if (quoted) {
				if (c != '"') {
					field.Append(c);
				} else if (i + 1 < csvText.Length && csvText[i + 1] == '"') {
					field.Append('"');
					i++;
				} else {
					quoted = false;
				}
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',' || c == '\n') {
				line.Add(field.ToString());
				field.Clear();
				if (c == '\n') {
					lines.Add(line);
					line = new List<string>();
				}
			} else if (c != '\r') {
				field.Append(c);
			}
		}
		line.Add(field.ToString());
		lines.Add(line);
		lines.RemoveAll(l => l.Count == 1 && l[0] == "");

		int width = 0;
		foreach (List<string> l in lines) {
			width = Math.Max(width, l.Count);
		}
		string[,] grid = new string[width + 1, lines.Count + 1];
		for (int y = 0; y < lines.Count; y++) {
			for (int x = 0; x < lines[y].Count; x++) {
				grid[x, y] = lines[y][x];
			}
		}
		return grid;
	}
}
