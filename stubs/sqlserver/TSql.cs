// Part of the SQL Server stand-in: rewrites the T-SQL that the portal sends into statements that
// PostgreSQL runs as SQL Server would. Only what the portal's statements and scripts use.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
	public static class TSql
	{
		enum Kind { Space, Str, Ident, Word, Param, Num, Punct, Semi }

		class Token
		{
			public Kind Kind;
			public string Text;
			public Token(Kind kind, string text) { Kind = kind; Text = text; }
			public bool Is(string word) => (Kind == Kind.Word) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
		}

		static List<Token> Tokenize(string sql)
		{
			var tokens = new List<Token>();
			int i = 0;
			while (i < sql.Length)
			{
				char c = sql[i];
				int start = i;
				if (char.IsWhiteSpace(c))
				{
					while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
					tokens.Add(new Token(Kind.Space, " "));
				}
				else if (c == '-' && At(sql, i + 1) == '-')
				{
					while (i < sql.Length && sql[i] != '\n') i++;
					tokens.Add(new Token(Kind.Space, " "));
				}
				else if (c == '/' && At(sql, i + 1) == '*')
				{
					int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
					i = end < 0 ? sql.Length : end + 2;
					tokens.Add(new Token(Kind.Space, " "));
				}
				else if (c == '\'' || ((c == 'N' || c == 'n') && At(sql, i + 1) == '\''))
				{
					// N'...' is a Unicode literal in T-SQL; PostgreSQL's text is Unicode already.
					if (c != '\'') { i++; start = i; }
					i++;
					while (i < sql.Length && !(sql[i] == '\'' && At(sql, i + 1) != '\'')) i += sql[i] == '\'' ? 2 : 1;
					i++;
					tokens.Add(new Token(Kind.Str, sql.Substring(start, Math.Min(i, sql.Length) - start)));
				}
				else if (c == '$' && At(sql, i + 1) == '$')
				{
					int end = sql.IndexOf("$$", i + 2, StringComparison.Ordinal);
					i = end < 0 ? sql.Length : end + 2;
					tokens.Add(new Token(Kind.Str, sql.Substring(start, i - start)));
				}
				else if (c == '[' || c == '"')
				{
					char close = c == '[' ? ']' : '"';
					int end = sql.IndexOf(close, i + 1);
					i = end < 0 ? sql.Length : end + 1;
					string name = sql.Substring(start + 1, Math.Max(0, i - start - 2));
					// [Name] and "Name" both become "name", matching the lower case PostgreSQL
					// folds unquoted names to. SQL Server keeps a bracketed name as written.
					tokens.Add(new Token(Kind.Ident, "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\""));
				}
				else if (c == '@' && At(sql, i + 1) != '@')
				{
					i++;
					while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_')) i++;
					tokens.Add(new Token(Kind.Param, sql.Substring(start, i - start)));
				}
				else if (char.IsLetter(c) || c == '_' || c == '#')
				{
					while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '$' || sql[i] == '#')) i++;
					tokens.Add(new Token(Kind.Word, sql.Substring(start, i - start)));
				}
				else if (char.IsDigit(c))
				{
					while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
					tokens.Add(new Token(Kind.Num, sql.Substring(start, i - start)));
				}
				else if (c == ';')
				{
					i++;
					tokens.Add(new Token(Kind.Semi, ";"));
				}
				else
				{
					i++;
					if (i < sql.Length && "<>=!|:".IndexOf(c) >= 0 && "<>=|:".IndexOf(sql[i]) >= 0) i++;
					tokens.Add(new Token(Kind.Punct, sql.Substring(start, i - start)));
				}
			}
			return tokens;
		}

		static char At(string s, int i) => i < s.Length ? s[i] : '\0';

		/// <summary>
		/// The statements of a batch in PostgreSQL's dialect. Each @name is turned into $n, the
		/// position of the name in paramNames (null for a batch without parameters).
		/// </summary>
		public static List<string> Rewrite(string sql, IList<string> paramNames)
		{
			var statements = new List<string>();
			var current = new List<Token>();
			foreach (Token t in Tokenize(sql))
			{
				if (t.Kind == Kind.Semi)
				{
					Flush(current, statements, paramNames);
					current = new List<Token>();
				}
				else current.Add(t);
			}
			Flush(current, statements, paramNames);
			return statements;
		}

		static void Flush(List<Token> all, List<string> statements, IList<string> paramNames)
		{
			var t = all.FindAll(x => x.Kind != Kind.Space);
			if (t.Count == 0) return;
			// IF OBJECT_ID(N'[X]') IS NULL CREATE TABLE X ...  ->  CREATE TABLE IF NOT EXISTS X ...
			bool ifMissing = false;
			// Only this IF OBJECT_ID(...) IS NULL prefix is recognised. Any other T-SQL control
			// flow is passed to PostgreSQL as written.
			if (t.Count > 8 && t[0].Is("IF") && t[1].Is("OBJECT_ID") && t[5].Is("IS") && t[6].Is("NULL"))
			{
				t.RemoveRange(0, 7);
				ifMissing = true;
			}
			bool createTable = t.Count > 2 && t[0].Is("CREATE") && t[1].Is("TABLE");
			if (createTable && ifMissing) t.Insert(2, new Token(Kind.Word, "IF NOT EXISTS"));
			var sb = new StringBuilder();
			for (int i = 0; i < t.Count; i++)
			{
				Token tok = t[i];
				string text = tok.Text;
				if (tok.Kind == Kind.Param) text = TokenText(t, i, paramNames);
				else if (tok.Kind == Kind.Punct && tok.Text == "+" && (Prev(t, i)?.Kind == Kind.Str || Next(t, i)?.Kind == Kind.Str))
					text = "||";
				else if (tok.Is("INFORMATION_SCHEMA") && Next(t, i)?.Text == "." && t[i + 2].Is("TABLES"))
				{
					text = "dbo.own_tables";
					i += 2;
				}
				else if (tok.Is("LIKE"))
				{
					// T-SQL's LIKE ignores case and reads [x] as the character x.
					int end = OperandEnd(t, i + 1);
					var operand = new StringBuilder();
					for (int j = i + 1; j < end; j++) operand.Append(' ').Append(TokenText(t, j, paramNames));
					text = "ILIKE dbo.tsql_like(" + operand + ")";
					i = end - 1;
				}
				else if (createTable) text = ColumnType(t, ref i);
				sb.Append(text).Append(' ');
			}
			statements.Add(sb.ToString().Trim());
		}

		static string TokenText(List<Token> t, int j, IList<string> paramNames)
		{
			Token tok = t[j];
			if (tok.Kind == Kind.Param && paramNames != null && IndexOf(paramNames, tok.Text) >= 0) return "$" + (IndexOf(paramNames, tok.Text) + 1);
			if (tok.Text == "+") return "||";
			return tok.Text;
		}

		/// <summary>
		/// The end of the pattern after LIKE: operands joined by '+' or '||'.
		/// </summary>
		static int OperandEnd(List<Token> t, int i)
		{
			while (i < t.Count)
			{
				if (t[i].Text == "(")
				{
					int depth = 0;
					do { depth += t[i].Text == "(" ? 1 : t[i].Text == ")" ? -1 : 0; i++; } while (i < t.Count && depth > 0);
				}
				else
				{
					i++;
					while (i + 1 < t.Count && t[i].Text == "." ) i += 2;
				}
				if (i < t.Count && (t[i].Text == "+" || t[i].Text == "||")) i++;
				else break;
			}
			return i;
		}

		static readonly string[] TextTypes = { "nvarchar", "nchar", "varchar", "char", "ntext", "text" };

		/// <summary>
		/// SQL Server's column types in PostgreSQL's: texts ignore case (citext), bit is 0 or 1.
		/// </summary>
		static string ColumnType(List<Token> t, ref int i)
		{
			Token tok = t[i];
			if (tok.Kind != Kind.Word) return tok.Text;
			if (Array.Exists(TextTypes, x => tok.Is(x)))
			{
				if (Next(t, i)?.Text == "(") i += 3;
				return "citext";
			}
			// PostgreSQL's timestamp keeps microseconds, while SQL Server's datetime rounds to
			// steps of 1/300 of a second.
			if (tok.Is("datetime")) return "timestamp";
			// A smallint column keeps any value given, where a SQL Server bit column turns every
			// non-zero value into 1.
			if (tok.Is("bit")) return "smallint";
			if (tok.Is("IDENTITY"))
			{
				if (Next(t, i)?.Text == "(") i += 5;
				return "GENERATED BY DEFAULT AS IDENTITY";
			}
			return tok.Text;
		}

		static Token Prev(List<Token> t, int i) => i > 0 ? t[i - 1] : null;
		static Token Next(List<Token> t, int i) => i + 1 < t.Count ? t[i + 1] : null;

		static int IndexOf(IList<string> names, string name)
		{
			for (int k = 0; k < names.Count; k++)
				if (string.Equals(names[k], name, StringComparison.OrdinalIgnoreCase)) return k;
			return -1;
		}
	}
}
