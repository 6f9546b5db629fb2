// Stand-in for the game's server: answers the client's form POSTs with JSON, keeping players and clans in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public class Server : IDisposable
	{
		class Member
		{
			public int mb_no;
			public long coin, exp;
			public int cash, maskToken, maxDeckIndex;
			public string nickname = string.Empty, password;
			public Dictionary<int, int> quests = new Dictionary<int, int>();
			public Dictionary<string, string> saved = new Dictionary<string, string>();
			public HashSet<string> coupons = new HashSet<string>();
			public Clan clan;
			public int position;
		}

		class Clan
		{
			public int id, minLevel, mark, maxMember = 20, runes;
			public bool isPrivate;
			public string name, message;
			public double raidDamage;
			public List<Member> members = new List<Member>();
			public List<Dictionary<string, object>> chats = new List<Dictionary<string, object>>();
			public HashSet<int> invited = new HashSet<int>();
		}

		const int ERROR_CODE = 18101101;
		const int AD_COOLDOWN_SECONDS = 300;

		public string Url;
		/// <summary>Test-only: when non-zero, the next request is answered with this resultCode alone.</summary>
		public static volatile int NextResultCode;
		/// <summary>Test-only: a billing service answers unpaid unless a test's own call sets this.</summary>
		public static volatile bool Paid;
		HttpListener listener = new HttpListener();
		Dictionary<string, Member> byToken = new Dictionary<string, Member>();
		List<Member> members = new List<Member>();
		List<Clan> clans = new List<Clan>();
		int nextClanId = 1, nextChatId = 1;
		Dictionary<string, Func<Member, Dictionary<string, string>, Dictionary<string, object>>> handlers;

		public static Server Start(int port)
		{
			var server = new Server();
			server.Url = "http://127.0.0.1:" + port + "/";
			server.listener.Prefixes.Add(server.Url);
			server.listener.Start();
			new Thread(server.Loop) { IsBackground = true }.Start();
			return server;
		}

		/// <summary>The fields last posted to the save paths by the player of this TOKEN.</summary>
		public Dictionary<string, string> Saved(string token) { return byToken[token].saved; }

		public void Stop() { listener.Close(); }
		public void Dispose() { Stop(); }

		Server()
		{
			Func<Member, Dictionary<string, string>, Dictionary<string, object>> save = (m, f) =>
			{
				foreach (var kv in f) { if (kv.Key != "TOKEN" && kv.Key != "checksum") { m.saved[kv.Key] = kv.Value; } }
				return Ok();
			};
			// Paths whose rewards and costs the client takes from the answer rather than adding itself.
			Func<Member, Dictionary<string, string>, Dictionary<string, object>> remain = (m, f) =>
			{
				save(m, f);
				return Ok("REMAIN_COIN", m.coin, "REMAIN_CASH", m.cash, "REMAIN_EXP", m.exp, "REMAIN_MASKTOKEN", m.maskToken);
			};
			handlers = new Dictionary<string, Func<Member, Dictionary<string, string>, Dictionary<string, object>>>
			{
				["clan/join.list.php"] = (m, f) => Ok("clans", clans.Where(c => c.members.Count < c.maxMember && !c.isPrivate).Select(Row).ToList()),
				["rank/clan.php"] = (m, f) => Ok("clans", clans.OrderByDescending(c => c.raidDamage).Select(Row).ToList()),
				["clan/get.php"] = InClan((m, f) => Ok("clan", Row(m.clan),
					"members", m.clan.members.Select(MemberRow).ToList(),
					"chats", m.clan.chats.Where(c => (int)c["chat_id"] > Int(f, "prev_chat_id")).ToList(),
					"clan_position", m.position, "coin_plus", 1 + 0.1 * m.clan.runes, "exp_plus", 1 + 0.1 * m.clan.runes)),
				["clan/found.php"] = (m, f) =>
				{
					if (m.clan != null) { return Error("You already have a clan."); }
					var clan = new Clan { id = nextClanId++, name = f["name"], message = f["message"], minLevel = Int(f, "min_level") };
					clans.Add(clan);
					Join(m, clan, 0);
					return Ok("REMAIN_CASH", m.cash, "REMAIN_MASKTOKEN", m.maskToken);
				},
				["clan/setting.php"] = InClan((m, f) => { m.clan.message = f["message"]; m.clan.minLevel = Int(f, "min_level"); m.clan.isPrivate = f["is_private"] == "True"; return Ok(); }),
				["clan/join.php"] = (m, f) =>
				{
					Clan clan = clans.Find(c => c.id == Int(f, "clan_id"));
					if (m.clan != null) { return Error("You already have a clan."); }
					if (clan == null) { return Error("No such clan."); }
					if (clan.members.Count >= clan.maxMember) { return Error("The clan is full."); }
					if (Level(m) < clan.minLevel && !clan.invited.Contains(m.mb_no)) { return Error("Your level is too low for this clan."); }
					Join(m, clan, 1);
					return Ok();
				},
				["clan/invite.php"] = InClan((m, f) =>
				{
					Member target = members.Find(o => o.mb_no == Int(f, "mb_no"));
					if (target == null) { return Error("No such member."); }
					if (target.clan != null) { return Error("The member already has a clan."); }
					m.clan.invited.Add(target.mb_no);
					return Ok();
				}),
				["clan/donate.php"] = InClan((m, f) => Ok("REMAIN_CASH", m.cash)),
				["clan/mark.change.php"] = InClan((m, f) => { m.clan.mark = (m.clan.mark + 1) % 10; return Ok("REMAIN_CASH", m.cash); }),
				["clan/buy.rune.php"] = InClan((m, f) => { m.clan.runes++; return Ok("REMAIN_CASH", m.cash); }),
				["clan/expand.php"] = InClan((m, f) => { m.clan.maxMember += 5; return Ok(); }),
				["clan/fire.php"] = InClan((m, f) =>
				{
					Member target = m.clan.members.Find(o => o.mb_no == Int(f, "mb_no"));
					if (target == null) { return Error("No such member in your clan."); }
					Leave(target);
					return Ok();
				}),
				["clan/exit.php"] = InClan((m, f) => { Leave(m); return Ok(); }),
				["clan/chat.submit.php"] = InClan((m, f) =>
				{
					m.clan.chats.Add(new Dictionary<string, object> { ["chat_id"] = nextChatId++, ["nickname"] = m.nickname, ["message"] = f["message"], ["damage"] = Num(f, "damage") });
					return Ok();
				}),
				["clan/raid.start.php"] = InClan((m, f) => Ok()),
				["clan/raid.end.php"] = InClan((m, f) => { m.clan.raidDamage += Num(f, "raid_damage"); return Ok(); }),
				["user/get.php"] = (m, f) =>
				{
					Member target = members.Find(o => o.mb_no == Int(f, "mb_no"));
					if (target == null) { return Error("No such member."); }
					var answer = MemberRow(target);
					answer["resultCode"] = 200;
					return answer;
				},
				["migration/save.php"] = (m, f) =>
				{
					m.password = Random.Shared.Next(100000, 1000000).ToString();
					return Ok("password", m.password, "mb_no", m.mb_no);
				},
				["migration/load.php"] = (m, f) =>
				{
					Member target = members.Find(o => o.mb_no == Int(f, "mb_no"));
					if (target == null) { return new Dictionary<string, object> { ["resultCode"] = 898 }; }
					if (target.password == null || target.password != f["password"]) { return new Dictionary<string, object> { ["resultCode"] = 899 }; }
					byToken[f["TOKEN"]] = target;
					return Ok();
				},
				["event/check.hot.time.php"] = (m, f) =>
				{
					int cash;
					int.TryParse(Environment.GetEnvironmentVariable("HOT_REWARD_CASH"), out cash);
					m.cash += cash;
					return Ok("hotRewardCash", cash);
				},
				["user/sns.share.count.php"] = (m, f) => Ok("REMAIN_CASH", m.cash),
				["user/nickname.php"] = (m, f) => { m.nickname = f["nickname"]; return Ok("REMAIN_CASH", m.cash); },
				["ad/show.php"] = (m, f) => { m.saved["ads_today_show_count"] = f["ads_today_show_count"]; return Ok("REMAIN_SECONDS", AD_COOLDOWN_SECONDS, "REMAIN_CASH", m.cash); },
				["ad/show.boost.php"] = (m, f) => Ok(),
				["quest/complete.php"] = (m, f) =>
				{
					int type = Int(f, "questType");
					m.quests[type] = m.quests.GetValueOrDefault(type) + 1;
					return Ok("QUEST_LEVEL", m.quests[type]);
				},
				["user/ban.php"] = save,
				["deck/buy.php"] = (m, f) => { m.maxDeckIndex++; return Ok("max_deck_index", m.maxDeckIndex); },
				["deck/save.php"] = save,
				["mask/save.php"] = save,
				["rune/save.php"] = save,
				["pet/save.php"] = save,
				["stage/save.php"] = save,
				["auto/save.php"] = save,
				["skill/save.php"] = save,
				["point/save.php"] = save,
				["point/reset.php"] = remain,
				["user/good.save.php"] = save,
				["mail/reward.php"] = remain,
				["billing/buy.inapp.php"] = (m, f) => Paid ? remain(m, f) : Error("The purchase was not paid."),
				["box/open.php"] = remain,
				["box/start.php"] = save,
				["coupon/use.php"] = (m, f) =>
				{
					// Issued coupons with their gems, as CODE:gems,CODE:gems.
					string code = f["code"];
					string[] issued = (Environment.GetEnvironmentVariable("GAME_COUPONS") ?? "").Split(',').Select(c => c.Split(':')).FirstOrDefault(c => c.Length == 2 && c[0] == code);
					if (issued == null || !m.coupons.Add(code)) { return Error("Invalid coupon."); }
					m.cash += int.Parse(issued[1]);
					return Ok("REMAIN_CASH", m.cash);
				},
			};
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				int status;
				Dictionary<string, object> answer;
				// A request the stand-in cannot read is answered 500 rather than ending the server's thread.
				try { answer = Handle(ctx.Request.Url.AbsolutePath.TrimStart('/'), body, out status); }
				catch (Exception e) { status = 500; answer = new Dictionary<string, object> { ["resultCode"] = 500, ["error"] = e.Message }; }
				string json = JsonSerializer.Serialize(answer);
				byte[] bytes = Encoding.UTF8.GetBytes(json);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
		}

		Dictionary<string, object> Handle(string path, string body, out int status)
		{
			status = 200;
			Func<Member, Dictionary<string, string>, Dictionary<string, object>> handler;
			if (!handlers.TryGetValue(path, out handler))
			{
				status = 404;
				return new Dictionary<string, object> { ["resultCode"] = 404 };
			}
			// Fields in posted order; the checksum is the MD5 of every other value concatenated in that order.
			var f = new Dictionary<string, string>();
			var input = new StringBuilder();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = pair.Split('=', 2);
				string key = WebUtility.UrlDecode(kv[0]), value = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
				if (key != "checksum") { input.Append(value); }
				f[key] = value;
			}
			string checksum = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input.ToString()))).ToLowerInvariant();
			if (!f.ContainsKey("checksum") || f["checksum"] != checksum)
			{
				return new Dictionary<string, object> { ["resultCode"] = 450 };
			}
			if (NextResultCode != 0)
			{
				int code = NextResultCode;
				NextResultCode = 0;
				return new Dictionary<string, object> { ["resultCode"] = code };
			}
			Member m = null;
			if (f.ContainsKey("TOKEN") && !byToken.TryGetValue(f["TOKEN"], out m))
			{
				m = new Member { mb_no = members.Count + 1 };
				members.Add(m);
				byToken[f["TOKEN"]] = m;
			}
			// A cost beyond the player's record is refused; posted rewards and costs follow the record, and a
			// refused request takes them back.
			if (m != null && Int(f, "needCash") > m.cash) { return Error("Not enough gems."); }
			if (m != null && Long(f, "needCoin") > m.coin) { return Error("Not enough coins."); }
			if (m != null && Int(f, "needToken") > m.maskToken) { return Error("Not enough tokens."); }
			Apply(m, f, 1);
			var answer = handler(m, f);
			if ((int)answer["resultCode"] != 200) { Apply(m, f, -1); }
			return answer;
		}

		static void Apply(Member m, Dictionary<string, string> f, int sign)
		{
			if (m == null) { return; }
			m.coin += sign * (Long(f, "rewardCoin") - Long(f, "needCoin"));
			m.cash += sign * (Int(f, "rewardCash") - Int(f, "needCash"));
			m.maskToken += sign * (Int(f, "rewardToken") - Int(f, "needToken"));
			m.exp += sign * Long(f, "rewardExp");
		}

		static Func<Member, Dictionary<string, string>, Dictionary<string, object>> InClan(Func<Member, Dictionary<string, string>, Dictionary<string, object>> handler)
		{
			return (m, f) => m.clan == null ? Error("You have no clan.") : handler(m, f);
		}

		static void Join(Member m, Clan clan, int position)
		{
			clan.members.Add(m);
			clan.invited.Remove(m.mb_no);
			m.clan = clan;
			m.position = position;
		}

		void Leave(Member m)
		{
			Clan clan = m.clan;
			clan.members.Remove(m);
			m.clan = null;
			if (clan.members.Count == 0) { clans.Remove(clan); }
			else if (m.position == 0) { clan.members[0].position = 0; }
		}

		static Dictionary<string, object> Row(Clan c)
		{
			return new Dictionary<string, object>
			{
				["clan_id"] = c.id, ["name"] = c.name, ["message"] = c.message, ["min_level"] = c.minLevel,
				["member_count"] = c.members.Count, ["max_member"] = c.maxMember, ["mark"] = c.mark, ["raid_damage"] = (long)c.raidDamage,
			};
		}

		Dictionary<string, object> MemberRow(Member m)
		{
			return new Dictionary<string, object>
			{
				["mb_no"] = m.mb_no, ["nickname"] = m.nickname, ["level"] = Level(m),
				["story_rank"] = 1 + members.Count(o => Int(o.saved, "STORY_SCORE") > Int(m.saved, "STORY_SCORE")),
				["challenge_rank"] = 1 + members.Count(o => Int(o.saved, "CHALLENGE_BEST_LEVEL") > Int(m.saved, "CHALLENGE_BEST_LEVEL")),
				["clan_name"] = m.clan == null ? string.Empty : m.clan.name,
			};
		}

		static int Level(Member m) { return m.saved.ContainsKey("level") ? Int(m.saved, "level") : 1; }

		static Dictionary<string, object> Ok(params object[] pairs)
		{
			var answer = new Dictionary<string, object> { ["resultCode"] = 200 };
			for (int i = 0; i < pairs.Length; i += 2) { answer[(string)pairs[i]] = pairs[i + 1]; }
			return answer;
		}

		static Dictionary<string, object> Error(string text)
		{
			return new Dictionary<string, object> { ["resultCode"] = ERROR_CODE, ["error"] = text };
		}

		static long Long(Dictionary<string, string> f, string key)
		{
			long value;
			return f.ContainsKey(key) && long.TryParse(f[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		static int Int(Dictionary<string, string> f, string key) { return (int)Long(f, key); }

		static double Num(Dictionary<string, string> f, string key)
		{
			double value;
			return f.ContainsKey(key) && double.TryParse(f[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}
	}
}
