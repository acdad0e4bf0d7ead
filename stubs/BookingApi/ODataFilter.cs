// Part of the replacement server for the app's booking API: the OData-like $filter expressions the app builds,
//   expr := and-expr ("or" and-expr)*;  and-expr := term ("and" term)*
//   term := "(" expr ")" | ident op literal | ident "in(" 'a','b',... ")";  op := eq ge gt le lt
// literals: 'text' ('' is a quote) or an unquoted date such as 2025-03-05T00:00:00Z. Identifiers ignore case.
using System.Text.RegularExpressions;

namespace BookingApi;

public static partial class ODataFilter
{
	/// <summary>Parses a filter into a test of a row; the row answers a lower-case field name with its value.</summary>
	public static Func<Func<string, object?>, bool> Parse(string? text)
	{
		if (string.IsNullOrWhiteSpace(text)) return _ => true;
		var p = new Parser { Tokens = Token().Matches(text).Select(m => m.Groups[1].Value).ToList() };
		var test = p.Or();
		if (p.At < p.Tokens.Count) throw new ApiError($"Unexpected '{p.Tokens[p.At]}' in the filter");
		return test;
	}

	[GeneratedRegex(@"\s*('(?:[^']|'')*'|[(),]|[^\s(),']+)")]
	private static partial Regex Token();

	class Parser
	{
		public List<string> Tokens = [];
		public int At;

		string Next() => At < Tokens.Count ? Tokens[At++] : throw new ApiError("The filter ends too early");
		bool Is(string word) => At < Tokens.Count && Tokens[At].Equals(word, StringComparison.OrdinalIgnoreCase);
		void Expect(string token) { if (Next() != token) throw new ApiError($"'{token}' expected in the filter"); }

		public Func<Func<string, object?>, bool> Or()
		{
			var left = And();
			while (Is("or")) { At++; var a = left; var b = And(); left = row => a(row) || b(row); }
			return left;
		}

		Func<Func<string, object?>, bool> And()
		{
			var left = Term();
			while (Is("and")) { At++; var a = left; var b = Term(); left = row => a(row) && b(row); }
			return left;
		}

		Func<Func<string, object?>, bool> Term()
		{
			if (Is("(")) { At++; var e = Or(); Expect(")"); return e; }
			var field = Next().ToLowerInvariant();
			var op = Next().ToLowerInvariant();
			if (op == "in")
			{
				Expect("(");
				var set = new List<string>();
				do set.Add(Literal(Next()) as string ?? throw new ApiError("Text expected in the list")); while (Next() == ",");
				return row => row(field) is string v && set.Contains(v, StringComparer.OrdinalIgnoreCase);
			}
			var lit = Literal(Next());
			if (op is not ("eq" or "ge" or "gt" or "le" or "lt")) throw new ApiError($"Unknown operator '{op}'");
			return row =>
			{
				int? c = (row(field), lit) switch
				{
					(DateTime a, DateTime b) => a.CompareTo(b),
					(string a, string b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase),
					_ => null
				};
				return c is int n && op switch { "eq" => n == 0, "ge" => n >= 0, "gt" => n > 0, "le" => n <= 0, _ => n < 0 };
			};
		}

		static object Literal(string token) =>
			token.StartsWith('\'') ? token[1..^1].Replace("''", "'")
			: (object?)WallClock.TryParse(token) ?? throw new ApiError($"Unknown value '{token}' in the filter");
	}
}
