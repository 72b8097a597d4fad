/*
 * Special-case skill rules for a nine-slot battle live in one method. It picks a block by the hook
 * number id, then by the unit id in the caster slot sindex or the target slot tindex. Slots 0 to 2
 * form one side and slots 3 to 8 the other. Slot masks give slot s the bit 256 >> s, so 448 covers
 * slots 0 to 2 and 63 covers slots 3 to 8. The blocks change shared state in place: hp and tick in
 * pstat, masks and values in barr.buffskillstat, the skilladdforce member, and money, sprites and
 * responses through maintl; some chain into skills for follow-up casts. The bool result means
 * something different per hook, and a call that reaches the end returns false.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public partial class SkillMgr {
  /// <summary>
  /// Tables are read as skilldata[skill, level index, column] and skillmeta[skill, column]. The
  /// level index is a unit's slv entry minus 1, so most branches first check that the entry is
  /// above 0. The flag skill is tested only by hooks 1 and 4 and is not a skill id; sskillid is the
  /// skill being used. In hooks 2, 3 and 9, tindex is a slot mask, not a slot index.
  /// </summary>
  public bool irregularskill(int id, int tindex, int sindex, int sskillid, Pstatus[] pstat, BuffArray barr, GameMgr maintl, bool skill) {
    // Hook 1 never returns inside its block, so it only triggers side effects and the call ends
    // with false.
    if (id == 1) {
      if (pstat[tindex].id == 3 && pstat[tindex].slv[3] > 0) {
        skills(140, pstat[tindex].slv[3] - 1, tindex, pstat, barr, maintl, 3);
      }
      if (pstat[tindex].id == 9 && pstat[tindex].slv[2] > 0) {
        skills(141, pstat[tindex].slv[2] - 1, tindex, pstat, barr, maintl, 2);
      }
      for (int a = 0; a < 9; a++) {
        // Each slot holding unit 40 with slv[3] makes its own percent roll against column 2 of
        // skill 142, since Random.Range(0f, 100f) yields 0 to 100. Two such units roll separately
        // and can both cast. The findid check and the skill flag gate every roll.
        if (findid(40, sindex, pstat) && pstat[a].id == 40 && pstat[a].slv[3] > 0 && skilldata[142, pstat[a].slv[3] - 1, 2] > UnityEngine.Random.Range(0.0f, 100.0f) && skill) {
          skills(142, pstat[tindex].slv[2] - 1, a, pstat, barr, maintl, 2);
        }
      }
      // Target unit 51 re-casts the incoming sskillid at its own slv[4] level. This needs findid
      // to fail for the caster's id, meta column 2 equal to 1, meta column 1 under 100, column 2
      // at level index 0 equal to 0, and a won percent roll on skill 143.
      if (pstat[tindex].id == 51 && !findid(pstat[sindex].id, tindex, pstat)
        && skillmeta[sskillid, 2] == 1 && skillmeta[sskillid, 1] < 100 && skilldata[sskillid, 0, 2] == 0 && pstat[tindex].slv[4] > 0
        && skilldata[143, pstat[tindex].slv[4] - 1, 2] > UnityEngine.Random.Range(0.0f, 100.0f) && skill) {
        skills(sskillid, pstat[tindex].slv[4] - 1, tindex, pstat, barr, maintl, 4);
      }
      for (int a = 0; a < 9; a++) {
        // This is the same per-slot roll as the unit 40 loop, but for unit 9 and skill 144, and
        // only when the skill flag is false.
        if (findid(9, sindex, pstat) && pstat[a].id == 9 && pstat[a].slv[1] > 0 && skilldata[144, pstat[a].slv[1] - 1, 2] > UnityEngine.Random.Range(0.0f, 100.0f) && !skill) {
          skills(144, pstat[tindex].slv[1] - 1, a, pstat, barr, maintl, 1);
        }
      }
      // Skill 153 adds to the target's tick[0] whether or not it is running.
      if (pstat[sindex].id == 33 && sskillid == 153 && pstat[sindex].slv[2] > 0) {
        pstat[tindex].tick[0] += skilldata[sskillid, pstat[tindex].slv[2] - 1, 2];
      }
      // Skills 155 and 156 extend each of the target's first five ticks that is above 0 and whose
      // skill has meta column 2 equal to 1. Entries at 0 stay at 0.
      if (pstat[sindex].id == 56 && sskillid == 155 && pstat[sindex].slv[2] > 0) {
        for (int a = 0; a < 5; a++) {
          if (skillmeta[GameMgr.SkillID[pstat[tindex].id, a], 2] == 1 && pstat[tindex].tick[a] > 0) {
            pstat[tindex].tick[a] += skilldata[sskillid, pstat[tindex].slv[2] - 1, 2];
          }
        }
      }
      if (pstat[sindex].id == 57 && sskillid == 156 && pstat[sindex].slv[2] > 0) {
        for (int a = 0; a < 5; a++) {
          if (skillmeta[GameMgr.SkillID[pstat[tindex].id, a], 2] == 1 && pstat[tindex].tick[a] > 0) {
            pstat[tindex].tick[a] += skilldata[sskillid, pstat[tindex].slv[2] - 1, 2];
          }
        }
      }
      // This pays money for sskillid 0 by unit 59 in slots 0 to 2 with diff 0, using integer math.
      // For example, lv 20 and a table value of 15 give 20 * 15 / 10 = 30, and textSetInitmain
      // runs after the change.
      if (pstat[sindex].id == 59 && sskillid == 0 && pstat[sindex].slv[1] > 0 && sindex < 3 && pstat[sindex].diff == 0) {
        maintl.nowmoney(pstat[sindex].lv * skilldata[78, pstat[sindex].slv[1] - 1, 1] / 10);
        maintl.textSetInitmain();
      }
    }
    if (id == 2) {
      // Hook 2 blocks test (tindex >> 8 - a) % 2, which is bit 8 - a, because subtraction binds
      // tighter than the shift. For tindex 257, only slots 0 and 8 pass.
      if (pstat[sindex].id == 8 && sskillid == 150 && pstat[sindex].slv[3] > 0) {
        // Two passes pick one running tick uniformly. The first counts candidates in tick entries
        // 1 to 4 of the targeted slots. Random.Range(1, atmp + 1) then draws 1 to atmp, because
        // the int overload excludes its upper bound. The second pass walks the same order,
        // counting down, and clears the chosen tick. With 3 candidates and a draw of 2, the first
        // match lowers atmp to 1 and the second is cleared. Both passes need identical conditions
        // for the draw to land on a match.
        int atmp = 0;
        for (int a = 0; a < 9; a++) {
          for (int b = 1; b < 5; b++) {
            if (((tindex >> 8 - a) % 2) == 1 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 2] == 1 && pstat[a].tick[b] > 0) {
              atmp++;
            }
          }
        }
        if (atmp > 0) {
          atmp = UnityEngine.Random.Range(1, atmp + 1);
          for (int a = 0; a < 9; a++) {
            for (int b = 1; b < 5; b++) {
              if (((tindex >> 8 - a) % 2) == 1 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 2] == 1 && pstat[a].tick[b] > 0) {
                if (atmp > 1) {
                  atmp--;
                } else {
                  pstat[a].tick[b] = 0;
                  atmp = 0;
                  break;
                }
              }
            }
            // atmp reaches 0 once the tick is cleared, so the outer loop stops there too.
            if (atmp <= 0) {
              break;
            }
          }
        }
      }
      if (pstat[sindex].id == 10 && sskillid == 151 && pstat[sindex].slv[0] > 0) {
        // This is the same two-pass pick, but over tick entries 0 to 4, skipping skills whose meta
        // column 1 is 1. It adds the table amount to the chosen tick instead of clearing it.
        int atmp = 0;
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (((tindex >> 8 - a) % 2) == 1 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 2] == 1 && pstat[a].tick[b] > 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 1] != 1) {
              atmp++;
            }
          }
        }
        if (atmp > 0) {
          atmp = UnityEngine.Random.Range(1, atmp + 1);
          for (int a = 0; a < 9; a++) {
            for (int b = 0; b < 5; b++) {
              if (((tindex >> 8 - a) % 2) == 1 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 2] == 1 && pstat[a].tick[b] > 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 1] != 1) {
                if (atmp > 1) {
                  atmp--;
                } else {
                  pstat[a].tick[b] += skilldata[sskillid, pstat[sindex].slv[0] - 1, 2];
                  atmp = 0;
                  break;
                }
              }
            }
            if (atmp <= 0) {
              break;
            }
          }
        }
      }
      // Unlike skill 150, skill 152 clears every matching running tick in entries 1 to 4 of every
      // targeted slot, with no random pick.
      if (pstat[sindex].id == 28 && sskillid == 152 && pstat[sindex].slv[4] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 1; b < 5; b++) {
            if (((tindex >> 8 - a) % 2) == 1 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 2] == 1 && pstat[a].tick[b] > 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 1] != 1) {
              pstat[a].tick[b] = 0;
            }
          }
        }
      }
      // Skill 154 lowers the caster's own running tick[2] by the table amount. The result goes
      // below 0 when the amount exceeds what remains.
      if (pstat[sindex].id == 53 && sskillid == 154 && pstat[sindex].slv[0] > 0 && pstat[sindex].tick[2] > 0) {
        pstat[sindex].tick[2] -= skilldata[sskillid, pstat[sindex].slv[0] - 1, 2];
      }
      // Skill 203 adds the table amount to every matching running tick in entries 0 to 4 of the
      // targeted slots, with the same meta column 1 exclusion as skill 151.
      if (pstat[sindex].id == 9 && sskillid == 203 && pstat[sindex].slv[4] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (((tindex >> 8 - a) % 2) == 1 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 2] == 1 && pstat[a].tick[b] > 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b], 1] != 1) {
              pstat[a].tick[b] += skilldata[sskillid, pstat[sindex].slv[4] - 1, 2];
            }
          }
        }
      }
      if (pstat[sindex].id == 33 && sskillid == 225 && pstat[sindex].slv[4] > 0 && pstat[sindex].tick[0] > 0) {
        pstat[sindex].tick[0] = 0;
      }
    }
    if (id == 3) {
      // Hook 3 passes a table value to maintl.resp for targeted slots, with a last argument that
      // is true when the caster's diff is above 4. Skills 157 and 159 stop at the lowest targeted
      // slot, while 158 calls resp for each targeted slot.
      if (pstat[sindex].id == 20 && sskillid == 157 && pstat[sindex].slv[3] > 0) {
        for (int a = 0; a < 9; a++) {
          if (((tindex >> 8 - a) % 2) == 1) {
            maintl.resp(a, skilldata[157, pstat[sindex].slv[3] - 1, 2], pstat, pstat[sindex].diff > 4);
            break;
          }
        }
      }
      if (pstat[sindex].id == 27 && sskillid == 158 && pstat[sindex].slv[4] > 0) {
        for (int a = 0; a < 9; a++) {
          if (((tindex >> 8 - a) % 2) == 1) {
            maintl.resp(a, skilldata[158, pstat[sindex].slv[4] - 1, 2], pstat, pstat[sindex].diff > 4);
          }
        }
      }
      if (pstat[sindex].id == 36 || pstat[sindex].id == 60) {
        if (sskillid == 159 && pstat[sindex].slv[4] > 0) {
          for (int a = 0; a < 9; a++) {
            if (((tindex >> 8 - a) % 2) == 1) {
              maintl.resp(a, skilldata[159, pstat[sindex].slv[4] - 1, 2], pstat, pstat[sindex].diff > 4);
              break;
            }
          }
        }
      }
    }
    if (id == 4) {
      // Skill 160 is open to unit 20 with slv[2] and to units 35 and 47 with slv[3]. A target with
      // rank above 1 gets false. The chance is out of 1000 and rises as target hp falls. For
      // example, spc 50, reg 20 and hp 30 of 100 give 100 + 50 - 20 + (500 - 300) = 330, a 33%
      // chance. At full hp the sum is -370, so the roll never succeeds.
      if ((pstat[sindex].id == 20 && pstat[sindex].slv[2] > 0) || (pstat[sindex].id == 35 && pstat[sindex].slv[3] > 0) || (pstat[sindex].id == 47 && pstat[sindex].slv[3] > 0)) {
        if (sskillid == 160) {
          if (pstat[tindex].rank > 1) {
            return false;
          }
          if (100f + pstat[sindex].spc - pstat[tindex].reg + (500f - 1000f * pstat[tindex].hp / pstat[tindex].mhp) > UnityEngine.Random.Range(0.0f, 1000.0f)) {
            pstat[tindex].hp = 0;
            return true;
          }
        }
      }
      // Unit 5's skill 161 sets skilladdforce from the table and returns false only when isbad
      // holds for the target with 30. Otherwise the call goes on through the later checks.
      if (pstat[sindex].id == 5 && sskillid == 161 && pstat[sindex].slv[4] > 0 && functions.isbad(pstat, tindex, 30, barr)) {
        skilladdforce = skilldata[161, pstat[sindex].slv[4] - 1, 2];
        return false;
      }
      // Skill 187 reverses the hp term of skill 160. With spc 50 and reg 20 at full hp, 130 - (500
      // - 1000) = 630 gives a 63% chance. At hp 30 of 100, 130 - 200 = -70, so the roll never
      // succeeds. Rank above 1 still returns false first.
      if (pstat[sindex].id == 58 && sskillid == 187 && pstat[sindex].slv[3] > 0) {
        if (pstat[tindex].rank > 1) {
          return false;
        }
        if (100f + pstat[sindex].spc - pstat[tindex].reg - (500f - 1000f * pstat[tindex].hp / pstat[tindex].mhp) > UnityEngine.Random.Range(0.0f, 1000.0f)) {
          pstat[tindex].hp = 0;
          return true;
        }
      }
      // Masking enemyid with 63 keeps only slots 3 to 8, and masking with 448 keeps only slots 0
      // to 2. So each active entry with tstat 31 or 36 loses every bit on the caster's side; for
      // caster slot 1, a mask of 511 becomes 63.
      if (pstat[sindex].id == 26 && sskillid == 162 && pstat[sindex].slv[3] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat == 31 || barr.buffskillstat[a, b].tstat == 36) {
              if (barr.buffskillstat[a, b].isact == 1) {
                if (sindex < 3) {
                  barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
                } else {
                  barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
                }
              }
            }
          }
        }
        return false;
      }
      // Skills 163, 164 and 171 strip the caster's side the same way from two groups of active
      // entries: tstat 2 to 29 with a negative tval, and tstat 30 to 37 with any tval. Only the
      // result differs: 163 and 171 return false, while 164 returns true.
      if (pstat[sindex].id == 27 && sskillid == 163 && pstat[sindex].slv[1] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat > 1 && barr.buffskillstat[a, b].tstat < 30 && barr.buffskillstat[a, b].tval < 0 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3) {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              } else {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
            }
            if (barr.buffskillstat[a, b].tstat >= 30 && barr.buffskillstat[a, b].tstat < 38 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3) {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              } else {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
            }
          }
        }
        return false;
      }
      if (pstat[sindex].id == 36 && sskillid == 164 && pstat[sindex].slv[1] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat > 1 && barr.buffskillstat[a, b].tstat < 30 && barr.buffskillstat[a, b].tval < 0 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3) {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              } else {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
            }
            if (barr.buffskillstat[a, b].tstat >= 30 && barr.buffskillstat[a, b].tstat < 38 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3) {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              } else {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
            }
          }
        }
        return true;
      }
      // For each active entry in those groups that touches the caster's side, skill 165 sets the
      // mask to the whole other side plus the caster's own bit. For caster slot 1 this gives 63 |
      // 128 = 191. Entries touching only the other side are left as they are.
      if (pstat[sindex].id == 39 && sskillid == 165 && pstat[sindex].slv[1] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat > 1 && barr.buffskillstat[a, b].tstat < 30 && barr.buffskillstat[a, b].tval < 0 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3 && (barr.buffskillstat[a, b].enemyid & 448) > 0) {
                barr.buffskillstat[a, b].enemyid = (ushort)(63 | (256 >> sindex));
              } else if (sindex >= 3 && (barr.buffskillstat[a, b].enemyid & 63) > 0) {
                barr.buffskillstat[a, b].enemyid = (ushort)(448 | (256 >> sindex));
              }
            }
            if (barr.buffskillstat[a, b].tstat >= 30 && barr.buffskillstat[a, b].tstat < 38 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3 && (barr.buffskillstat[a, b].enemyid & 448) > 0) {
                barr.buffskillstat[a, b].enemyid = (ushort)(63 | (256 >> sindex));
              } else if (sindex >= 3 && (barr.buffskillstat[a, b].enemyid & 63) > 0) {
                barr.buffskillstat[a, b].enemyid = (ushort)(448 | (256 >> sindex));
              }
            }
          }
        }
        return true;
      }
      // Skill 167 flips the sign of tval for each active positive entry with tstat 2 to 29 that
      // touches the side opposite the caster. The mask itself is unchanged.
      if (pstat[sindex].id == 39 && sskillid == 167 && pstat[sindex].slv[4] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat > 1 && barr.buffskillstat[a, b].tstat < 30 && barr.buffskillstat[a, b].tval > 0 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3 && (barr.buffskillstat[a, b].enemyid & 63) > 0) {
                barr.buffskillstat[a, b].tval = -barr.buffskillstat[a, b].tval;
              }
              if (sindex >= 3 && (barr.buffskillstat[a, b].enemyid & 448) > 0) {
                barr.buffskillstat[a, b].tval = -barr.buffskillstat[a, b].tval;
              }
            }
          }
        }
        return true;
      }
      // Skill 168 strips the opposite side's bits from each active positive entry with tstat 2 to
      // 29 and counts the entries it changed. skilladdforce takes that count only while it holds
      // 1, so a count of 0 can replace it.
      if (pstat[sindex].id == 44 && sskillid == 168 && pstat[sindex].slv[4] > 0) {
        int atmp = 0;
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat > 1 && barr.buffskillstat[a, b].tstat < 30 && barr.buffskillstat[a, b].tval > 0 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3 && (barr.buffskillstat[a, b].enemyid & 63) > 0) {
                atmp++;
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
              if (sindex >= 3 && (barr.buffskillstat[a, b].enemyid & 448) > 0) {
                atmp++;
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              }
            }
          }
        }
        if (skilladdforce == 1) {
          skilladdforce = atmp;
        }
        return false;
      }
      // Skill 169 strips only the active tstat 30 to 37 group and returns true.
      if (pstat[sindex].id == 48 && sskillid == 169 && pstat[sindex].slv[3] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat >= 30 && barr.buffskillstat[a, b].tstat < 38 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3) {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              } else {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
            }
          }
        }
        return true;
      }
      // Skill 170 moves positive entries from the opposite side to the caster: the caster side's
      // bits stay, the other side's bits are dropped, and the caster's own bit is added. Entries
      // with tstat 39 qualify without the isact and tval checks.
      if (pstat[sindex].id == 49 && sskillid == 170 && pstat[sindex].slv[1] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat == 39 || (barr.buffskillstat[a, b].tstat > 1 && barr.buffskillstat[a, b].tstat < 30 && barr.buffskillstat[a, b].tval > 0 && barr.buffskillstat[a, b].isact == 1)) {
              if (sindex < 3 && (barr.buffskillstat[a, b].enemyid & 63) > 0) {
                barr.buffskillstat[a, b].enemyid = (ushort)((barr.buffskillstat[a, b].enemyid & 448) | (256 >> sindex));
              }
              if (sindex >= 3 && (barr.buffskillstat[a, b].enemyid & 448) > 0) {
                barr.buffskillstat[a, b].enemyid = (ushort)((barr.buffskillstat[a, b].enemyid & 63) | (256 >> sindex));
              }
            }
          }
        }
        return true;
      }
      if (pstat[sindex].id == 57 && sskillid == 171 && pstat[sindex].slv[3] > 0) {
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 5; b++) {
            if (barr.buffskillstat[a, b].tstat > 1 && barr.buffskillstat[a, b].tstat < 30 && barr.buffskillstat[a, b].tval < 0 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3) {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              } else {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
            }
            if (barr.buffskillstat[a, b].tstat >= 30 && barr.buffskillstat[a, b].tstat < 38 && barr.buffskillstat[a, b].isact == 1) {
              if (sindex < 3) {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 63);
              } else {
                barr.buffskillstat[a, b].enemyid = (ushort)(barr.buffskillstat[a, b].enemyid & 448);
              }
            }
          }
        }
        return false;
      }
      // Every hook 4 call not returned above reaches this loop. Each slot holding unit 42 with
      // slv[4], on either side, adds its own bit to all positive entries with tstat 4 to 29,
      // whether active or not.
      for (int a = 0; a < 9; a++) {
        if (pstat[a].id == 42 && pstat[a].slv[4] > 0) {
          for (int b = 0; b < 9; b++) {
            for (int c = 0; c < 5; c++) {
              if (barr.buffskillstat[b, c].tstat > 1 && barr.buffskillstat[b, c].tstat < 30 && barr.buffskillstat[b, c].tstat != 2 && barr.buffskillstat[b, c].tstat != 3 && barr.buffskillstat[b, c].tval > 0) {
                barr.buffskillstat[b, c].enemyid = (ushort)(barr.buffskillstat[b, c].enemyid | (256 >> a));
              }
            }
          }
        }
      }
      // Skill 177 sets skilladdforce from the table only while it holds 1 and the target is unit
      // 5. It returns false either way.
      if (pstat[sindex].id == 44 && sskillid == 177 && pstat[sindex].slv[2] > 0) {
        for (int a = 0; a < 9; a++) {
          if (pstat[tindex].id == 5 && skilladdforce == 1) {
            skilladdforce = skilldata[177, pstat[sindex].slv[2] - 1, 2];
          }
        }
        return false;
      }
      // Skills 192 and 193 chain a second cast at the caster's slv[2] level, then continue through
      // the later checks.
      if (pstat[sindex].id == 37 && sskillid == 192 && pstat[sindex].slv[4] > 0) {
        skills(6, pstat[sindex].slv[2] - 1, sindex, pstat, barr, maintl, 2);
      }
      if (pstat[sindex].id == 57 && sskillid == 193 && pstat[sindex].slv[4] > 0) {
        skills(156, pstat[sindex].slv[2] - 1, sindex, pstat, barr, maintl, 2);
      }
      // Skill 202 returns the opposite of isbad for the target with 30.
      if (pstat[sindex].id == 5 && sskillid == 202 && pstat[sindex].slv[3] > 0) {
        if (functions.isbad(pstat, tindex, 30, barr)) {
          return false;
        }
        return true;
      }
      // Target unit 22 returns true when the incoming skill has a negative column 1 at level index
      // 0, a percent roll on skill 208 column 1 succeeds, and islive holds.
      if (pstat[tindex].id == 22 && pstat[tindex].slv[3] > 0 && skilldata[sskillid, 0, 1] < 0
        && skilldata[208, pstat[tindex].slv[3] - 1, 1] > UnityEngine.Random.Range(0.0f, 100.0f) && islive(pstat, tindex, 3, barr)) {
        return true;
      }
      // Target unit 54 hit by a single-target skill with negative column 1 returns true once any
      // other live unit stands on its side. This does not apply when slot 3 holds an id from 62 to
      // 68.
      if (pstat[tindex].id == 54 && pstat[tindex].slv[1] > 0 && skilldata[sskillid, 0, 1] < 0 && issingletarget(sskillid) && islive(pstat, tindex, 1, barr)) {
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0) {
            if (!(pstat[3].id >= 62 && pstat[3].id <= 68)) {
              if (a != tindex) {
                if ((a < 3 && tindex < 3) || (a >= 3 && tindex >= 3)) {
                  return true;
                }
              }
            }
          }
        }
      }
      // The first opposing unit 32 that passes islive gives true. This only applies when the skill
      // flag is false and isbad holds for the caster with 35.
      for (int a = 0; a < 9; a++) {
        if (pstat[a].id == 32 && pstat[a].slv[4] > 0 && !skill && functions.isbad(pstat, sindex, 35, barr)) {
          if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
            if (islive(pstat, a, 4, barr)) {
              return true;
            }
          }
        }
      }
      // For unit 29's sskillid 18, skill 224's column 1 is a percent chance and column 2 goes to
      // skilladdforce. It returns false either way.
      if (pstat[sindex].id == 29 && sskillid == 18 && pstat[sindex].slv[3] > 0) {
        if (skilldata[224, pstat[sindex].slv[3] - 1, 1] > UnityEngine.Random.Range(0, 100.0f)) {
          skilladdforce = skilldata[224, pstat[sindex].slv[3] - 1, 2];
        }
        return false;
      }
      if (pstat[sindex].id == 38 && sskillid == 226 && pstat[sindex].slv[4] > 0) {
        // This counts the caster's live opponents. With two or more, skilladdforce becomes the
        // count squared, so 3 give 9; with 1 or 0 it is left unchanged.
        int livefoes = 0;
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0 && ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3))) {
            livefoes++;
          }
        }
        if (livefoes > 1) {
          skilladdforce = livefoes * livefoes;
        }
        return false;
      }
    }
    // Hook 5 returns true for three caster and skill pairs, and casts 229 for target unit 19. It
    // otherwise ends with false.
    if (id == 5) {
      if (pstat[sindex].id == 23 && sskillid == 173 && pstat[sindex].slv[2] > 0) {
        return true;
      }
      if (pstat[sindex].id == 23 && sskillid == 240 && pstat[sindex].slv[4] > 0) {
        return true;
      }
      if (pstat[sindex].id == 2 && sskillid == 228 && pstat[sindex].slv[4] > 0) {
        return true;
      }
      if (pstat[tindex].id == 19 && sskillid == 229 && pstat[tindex].slv[3] > 0) {
        skills(229, pstat[tindex].slv[3] - 1, tindex, pstat, barr, maintl, 3);
      }
    }
    if (id == 6) {
      // Unit 13 looks for the first live same-side unit 21 and takes (0.1 - (slv/250 - 0.004)) of
      // that unit's mhp. slv[4] 1 gives 0.1 (10%) and slv 5 gives 0.084. resp gets the same amount
      // as a percent of the caster's mhp, then skill 184 fires and true returns. With no such
      // ally, the caster's hp is set to 0 and false returns.
      if (pstat[sindex].id == 13 && pstat[sindex].slv[4] > 0) {
        for (int a = 0; a < 9; a++) {
          if (pstat[a].id == 21 && pstat[a].hp > 0) {
            if ((sindex < 3 && a < 3) || (sindex >= 3 && a >= 3)) {
              pstat[a].hp = pstat[a].hp - (int)((0.1f - (pstat[sindex].slv[4] / 250f - 0.004f)) * pstat[a].mhp);
              int lvindex = pstat[sindex].slv[4] - 1;
              maintl.resp(sindex, (int)(100 * ((0.1f - (pstat[sindex].slv[4] / 250f - 0.004f)) * pstat[a].mhp) / pstat[sindex].mhp), pstat, pstat[sindex].diff > 4);
              skills(184, lvindex, sindex, pstat, barr, maintl, 4);
              return true;
            }
          }
        }
        pstat[sindex].hp = 0;
        return false;
      }
      // The first slot holding unit 20 or 35 with slv[4] on the side opposite sindex casts skills
      // 3 and 185 from its own slot. It then ends the hook with false, so the caster rules below
      // are skipped.
      for (int a = 0; a < 9; a++) {
        if (pstat[a].id == 20 && pstat[a].slv[4] > 0) {
          if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
            skills(3, pstat[a].slv[0] - 1, a, pstat, barr, maintl, 0);
            skills(185, pstat[a].slv[4] - 1, a, pstat, barr, maintl, 4);
            return false;
          }
        }
        if (pstat[a].id == 35 && pstat[a].slv[4] > 0) {
          if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
            skills(3, pstat[a].slv[0] - 1, a, pstat, barr, maintl, 0);
            skills(185, pstat[a].slv[4] - 1, a, pstat, barr, maintl, 4);
            return false;
          }
        }
      }
      // Each block below casts a unit-specific skill from the caster's slot, sets its hp to 0, and
      // returns false. Units 63 and 65 share skill 188, and 62 and 64 share skill 189.
      if (pstat[sindex].id == 30 && pstat[sindex].slv[3] > 0) {
        skills(186, pstat[sindex].slv[3] - 1, sindex, pstat, barr, maintl, 3);
        pstat[sindex].hp = 0;
        return false;
      }
      if (pstat[sindex].id == 58 && pstat[sindex].slv[3] > 0) {
        skills(187, pstat[sindex].slv[3] - 1, sindex, pstat, barr, maintl, 3);
        pstat[sindex].hp = 0;
        return false;
      }
      if (pstat[sindex].id == 63 || pstat[sindex].id == 65) {
        if (pstat[sindex].slv[3] > 0) {
          skills(188, pstat[sindex].slv[3] - 1, sindex, pstat, barr, maintl, 3);
          pstat[sindex].hp = 0;
          return false;
        }
      }
      if (pstat[sindex].id == 62 || pstat[sindex].id == 64) {
        if (pstat[sindex].slv[3] > 0) {
          skills(189, pstat[sindex].slv[3] - 1, sindex, pstat, barr, maintl, 3);
          pstat[sindex].hp = 0;
          return false;
        }
      }
      if (pstat[sindex].id == 67 && pstat[sindex].slv[2] > 0) {
        skills(190, pstat[sindex].slv[2] - 1, sindex, pstat, barr, maintl, 2);
        pstat[sindex].hp = 0;
        return false;
      }
      if (pstat[sindex].id == 66 && pstat[sindex].slv[2] > 0) {
        skills(191, pstat[sindex].slv[2] - 1, sindex, pstat, barr, maintl, 2);
        pstat[sindex].hp = 0;
        return false;
      }
      // For unit 47, the lowest-slot live same-side unit other than itself decides. If that unit
      // is also 47, the caster's hp goes to 0 and false returns; otherwise hp becomes 1 and true
      // returns. With no live ally, the call ends with false.
      if (pstat[sindex].id == 47 && pstat[sindex].slv[4] > 0 && islive(pstat, sindex, 4, barr)) {
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id == 47 && a != sindex) {
            if ((a < 3 && sindex < 3) || (a >= 3 && sindex >= 3)) {
              pstat[sindex].hp = 0;
              return false;
            }
          }
          if (pstat[a].hp > 0 && pstat[a].id != 0 && a != sindex) {
            if ((a < 3 && sindex < 3) || (a >= 3 && sindex >= 3)) {
              pstat[sindex].hp = 1;
              return true;
            }
          }
        }
      }
    }
    // Hook 7 returns true except for skills 202 and 203 with their unit and level checks.
    if (id == 7) {
      if (pstat[sindex].id == 5 && sskillid == 202 && pstat[sindex].slv[3] > 0) {
        return false;
      }
      if (pstat[sindex].id == 9 && sskillid == 203 && pstat[sindex].slv[4] > 0) {
        return false;
      }
      return true;
    }
    if (id == 8) {
      if (pstat[sindex].id == 21 && sskillid == 204 && pstat[sindex].slv[4] > 0) {
        // Column 1 is scaled by the caster's missing hp fraction: 50 at hp 40 of 100 gives 50 *
        // 0.6 = 30, and full hp gives 0. setdata then receives it with table columns 2 and 4, meta
        // columns 0 and 2 to 4, and tindex as the mask.
        int atmp = (int)(skilldata[sskillid, pstat[sindex].slv[4] - 1, 1] * (1 - 1.0f * pstat[sindex].hp / pstat[sindex].mhp));
        barr.setdata(4, sindex, skilldata[sskillid, pstat[sindex].slv[4] - 1, 2], skillmeta[sskillid, 0], atmp,
          skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[4] - 1, 4], (ushort)tindex);
        return true;
      }
      if (pstat[sindex].id == 30 && sskillid == 205 && pstat[sindex].slv[4] > 0) {
        int atmp = (int)(skilldata[sskillid, pstat[sindex].slv[4] - 1, 1] * (1 - 1.0f * pstat[sindex].hp / pstat[sindex].mhp));
        barr.setdata(4, sindex, skilldata[sskillid, pstat[sindex].slv[4] - 1, 2], skillmeta[sskillid, 0], atmp,
          skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[4] - 1, 4], (ushort)tindex);
        return true;
      }
      if (pstat[sindex].id == 58 && sskillid == 206 && pstat[sindex].slv[4] > 0) {
        int atmp = (int)(skilldata[sskillid, pstat[sindex].slv[4] - 1, 1] * (1 - 1.0f * pstat[sindex].hp / pstat[sindex].mhp));
        barr.setdata(4, sindex, skilldata[sskillid, pstat[sindex].slv[4] - 1, 2], skillmeta[sskillid, 0], atmp,
          skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[4] - 1, 4], (ushort)tindex);
        return true;
      }
      // This scans live opponents other than ids 42 and 49. It keeps the ostr of a unit whose str
      // exceeds the value kept so far, then scales it by column 1 as a percent, so 200 with 30
      // gives 60. When no opponent qualifies, 0 is passed.
      if (pstat[sindex].id == 49 && sskillid == 216 && pstat[sindex].slv[4] > 0) {
        int atmp = 0;
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0 && pstat[a].id != 49 && pstat[a].id != 42 && pstat[a].str > atmp && ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3))) {
            atmp = pstat[a].ostr;
          }
        }
        if (atmp > 0) {
          atmp = atmp * skilldata[sskillid, pstat[sindex].slv[4] - 1, 1] / 100;
          barr.setdata(4, sindex, skilldata[sskillid, pstat[sindex].slv[4] - 1, 2], skillmeta[sskillid, 0], atmp,
            skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[4] - 1, 4], (ushort)tindex);
        } else {
          barr.setdata(4, sindex, skilldata[sskillid, pstat[sindex].slv[4] - 1, 2], skillmeta[sskillid, 0], 0,
            skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[4] - 1, 4], (ushort)tindex);
        }
        return true;
      }
      if (pstat[sindex].id == 54 && sskillid == 220 && pstat[sindex].slv[2] > 0) {
        // Random.Range(0, 8) uses the int overload and yields 0 to 7, so each of the eight codes
        // can be drawn. Skill 220 passes 2 as the first setdata argument and skill 221 passes 3,
        // matching the slv entry they read.
        int[] buff = new int[] { 5, 7, 8, 9, 10, 11, 19, 20 };
        barr.setdata(2, sindex, skilldata[sskillid, pstat[sindex].slv[2] - 1, 2], buff[UnityEngine.Random.Range(0, 8)], skilldata[sskillid, pstat[sindex].slv[2] - 1, 1],
          skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[2] - 1, 4], (ushort)tindex);
        return true;
      }
      if (pstat[sindex].id == 54 && sskillid == 221 && pstat[sindex].slv[3] > 0) {
        int[] buff = new int[] { 5, 7, 8, 9, 10, 11, 19, 20 };
        barr.setdata(3, sindex, skilldata[sskillid, pstat[sindex].slv[3] - 1, 2], buff[UnityEngine.Random.Range(0, 8)], skilldata[sskillid, pstat[sindex].slv[3] - 1, 1],
          skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[3] - 1, 4], (ushort)tindex);
        return true;
      }
      if (pstat[sindex].id == 61 && sskillid == 222 && pstat[sindex].slv[4] > 0) {
        // This sums two int draws, each 0 to 199 + d, then subtracts 200. With d 0 the result
        // spans -200 to 198 and clusters near -1; with d 20 it spans -200 to 238.
        int atmp = UnityEngine.Random.Range(0, 200 + skilldata[sskillid, pstat[sindex].slv[4] - 1, 1]) + UnityEngine.Random.Range(0, 200 + skilldata[sskillid, pstat[sindex].slv[4] - 1, 1]) - 200;
        barr.setdata(4, sindex, skilldata[sskillid, pstat[sindex].slv[4] - 1, 2], skillmeta[sskillid, 0], atmp,
          skillmeta[sskillid, 2], skillmeta[sskillid, 3], skillmeta[sskillid, 4], skilldata[sskillid, pstat[sindex].slv[4] - 1, 4], (ushort)tindex);
        return true;
      }
      if (pstat[sindex].id == 15 && sskillid == 223 && pstat[sindex].slv[3] > 0) {
        skills(3, pstat[sindex].slv[3] - 1, sindex, pstat, barr, maintl, 3);
      }
    }
    // Hook 9 returns true when a single-target skill with negative column 1 and column 0 not 5 is
    // aimed at the caster's own side, and a same-side unit 10 with slv[4] passes islive. The
    // own-side test is mask 448 for callers in slots 0 to 2 and 63 for the rest. && binds before
    // ||, so each mask test pairs with its own sindex test.
    if (id == 9) {
      if (skilldata[sskillid, 0, 0] != 5 && issingletarget(sskillid) && skilldata[sskillid, 0, 1] < 0 && ((tindex & 448) > 0 && sindex < 3
        || (tindex & 63) > 0 && sindex >= 3)) {
        for (int a = 0; a < 9; a++) {
          if (pstat[a].id == 10 && pstat[a].slv[4] > 0) {
            if ((sindex < 3 && a < 3) || (sindex >= 3 && a >= 3)) {
              if (islive(pstat, a, 4, barr)) {
                return true;
              }
            }
          }
        }
      }
      return false;
    }
    if (id == 10) {
      // Unit 11's skill 211 first removes buffs through the caster's own bit. It then returns true
      // only if another live unit is on its side; otherwise the call ends false.
      if (pstat[sindex].id == 11 && sskillid == 211 && pstat[sindex].slv[4] > 0) {
        barr.removebuff(sindex, 4, (ushort)(256 >> sindex), 0);
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0 && a != sindex) {
            if ((sindex < 3 && a < 3) || (sindex >= 3 && a >= 3)) {
              return true;
            }
          }
        }
      }
      // Skills 212 and 213 return true only when no live opponent has rank above 0.
      if (pstat[sindex].id == 26 && sskillid == 212 && pstat[sindex].slv[1] > 0) {
        bool b = true;
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0 && pstat[a].rank > 0) {
            if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
              b = false;
              break;
            }
          }
        }
        return b;
      }
      if (pstat[sindex].id == 26 && sskillid == 213 && pstat[sindex].slv[4] > 0) {
        bool b = true;
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0 && pstat[a].rank > 0) {
            if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
              b = false;
              break;
            }
          }
        }
        return b;
      }
      // Skill 214 returns true only when no live opponent has a lower level than the caster, and
      // skill 215 only when none has a higher level. Equal levels block neither.
      if (pstat[sindex].id == 34 && sskillid == 214 && pstat[sindex].slv[4] > 0) {
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0 && pstat[a].lv < pstat[sindex].lv) {
            if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
              return false;
            }
          }
        }
        return true;
      }
      if (pstat[sindex].id == 49 && sskillid == 215 && pstat[sindex].slv[3] > 0) {
        for (int a = 0; a < 9; a++) {
          if (pstat[a].hp > 0 && pstat[a].id != 0 && pstat[a].lv > pstat[sindex].lv) {
            if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
              return false;
            }
          }
        }
        return true;
      }
      if (pstat[sindex].id == 51 && sskillid == 126 && pstat[sindex].slv[2] > 0) {
        // This picks at random one learned skill from entries 1 to 4 of any unit on the caster's
        // side, the caster included, with meta column 1 under 100 and column 2 equal to 1. It
        // casts it at the caster's slv[2] level and sets tick[2] from skill 126 column 3.
        // Random.Range(0, atmp) draws 0 to atmp - 1, and the second pass counts down to 0. With no
        // candidate, nothing is cast.
        int atmp = 0;
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 4; b++) {
            if (pstat[a].id != 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b + 1], 1] < 100 && pstat[a].slv[b + 1] > 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b + 1], 2] == 1) {
              if ((sindex < 3 && a < 3) || (sindex >= 3 && a >= 3)) {
                atmp++;
              }
            }
          }
        }
        atmp = UnityEngine.Random.Range(0, atmp);
        for (int a = 0; a < 9; a++) {
          for (int b = 0; b < 4; b++) {
            if (pstat[a].id != 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b + 1], 1] < 100 && pstat[a].slv[b + 1] > 0 && skillmeta[GameMgr.SkillID[pstat[a].id, b + 1], 2] == 1) {
              if ((sindex < 3 && a < 3) || (sindex >= 3 && a >= 3)) {
                if (atmp > 0) {
                  atmp--;
                } else {
                  skills(GameMgr.SkillID[pstat[a].id, b + 1], pstat[sindex].slv[2] - 1, sindex, pstat, barr, maintl, 2);
                  pstat[sindex].tick[2] = skilldata[126, pstat[sindex].slv[2] - 1, 3];
                  return true;
                }
              }
            }
          }
        }
      }
      if (pstat[sindex].id == 14 && sskillid == 233 && pstat[sindex].slv[2] > 0) {
        // tick[2] is set before any check, so it runs even when nothing is summoned. Over slots 3
        // to 8, rennum counts empty or fallen slots, rentarg counts live ids 62 to 67, and
        // freeslot ends as the highest empty slot with deathcount 0. A freeslot of 0 means none
        // was found, because the scan starts at 3.
        int rennum = 0, rentarg = 0, freeslot = 0;
        pstat[sindex].tick[2] = skilldata[sskillid, pstat[sindex].slv[2] - 1, 3];
        for (int a = 3; a < 9; a++) {
          if (pstat[a].id == 0 || pstat[a].hp < 1) {
            rennum++;
          }
          if (pstat[a].id >= 62 && pstat[a].id <= 67 && pstat[a].hp > 0) {
            rentarg++;
          }
          if (pstat[a].id == 0 || pstat[a].hp < 1) {
            if (pstat[a].deathcount == 0) {
              freeslot = a;
            }
          }
        }
        // A summon needs an open slot and fewer than two live ids 62 to 67. Casters in slots 0 to
        // 2 summon id 62 at nowlv with trophy parameters and nowskilllv; others summon id 63 at
        // the caster's lv with zeroed arrays. freeslot is used if set, else the first open slot
        // from 3. enemyIArr, indexed by slot minus 3, gets the matching sprite, and the result is
        // false.
        if (rennum < 1 || rentarg >= 2) {
          return false;
        }
        if (sindex < 3) {
          if (rennum >= 1 && rentarg <= 2) {
            if (freeslot != 0) {
              pstat[freeslot].setparam(62, maintl.nowlv(), GameMgr.unitstatus, new int[63], maintl.gettrophyparam(), new int[9, 63], 0, maintl.StageTable[1],
                freeslot, true, maintl.nowskilllv[sindex]);
              maintl.enemyIArr[freeslot - 3].sprite = maintl.CharSprite[62];
            } else {
              for (int i = 3; i < 9; i++) {
                if (pstat[i].hp < 1 || pstat[i].id == 0) {
                  pstat[i].setparam(62, maintl.nowlv(), GameMgr.unitstatus, new int[63], maintl.gettrophyparam(), new int[9, 63], 0, maintl.StageTable[1],
                    i, true, maintl.nowskilllv[sindex]);
                  maintl.enemyIArr[i - 3].sprite = maintl.CharSprite[62];
                  break;
                }
              }
            }
          }
          return false;
        } else {
          if (rennum >= 1 && rentarg <= 2) {
            if (freeslot != 0) {
              pstat[freeslot].setparam(63, pstat[sindex].lv, GameMgr.unitstatus, new int[63], new int[63], new int[9, 63], 0, maintl.StageTable[1], freeslot, true, 0);
              maintl.enemyIArr[freeslot - 3].sprite = maintl.CharSprite[63];
            } else {
              for (int i = 3; i < 9; i++) {
                if (pstat[i].hp < 1 || pstat[i].id == 0) {
                  pstat[i].setparam(63, pstat[sindex].lv, GameMgr.unitstatus, new int[63], new int[63], new int[9, 63], 0, maintl.StageTable[1], i, true, 0);
                  maintl.enemyIArr[i - 3].sprite = maintl.CharSprite[63];
                  break;
                }
              }
            }
          }
          return false;
        }
      }
      // This uses the same summon steps as skill 233, with tick[4] and ids 64 and 65.
      if (pstat[sindex].id == 52 && sskillid == 234 && pstat[sindex].slv[4] > 0) {
        int rennum = 0, rentarg = 0, freeslot = 0;
        pstat[sindex].tick[4] = skilldata[sskillid, pstat[sindex].slv[4] - 1, 3];
        for (int a = 3; a < 9; a++) {
          if (pstat[a].id == 0 || pstat[a].hp < 1) {
            rennum++;
          }
          if (pstat[a].id >= 62 && pstat[a].id <= 67 && pstat[a].hp > 0) {
            rentarg++;
          }
          if (pstat[a].id == 0 || pstat[a].hp < 1) {
            if (pstat[a].deathcount == 0) {
              freeslot = a;
            }
          }
        }
        if (rennum < 1 || rentarg >= 2) {
          return false;
        }
        if (sindex < 3) {
          if (rennum >= 1 && rentarg <= 2) {
            if (freeslot != 0) {
              pstat[freeslot].setparam(64, maintl.nowlv(), GameMgr.unitstatus, new int[63], maintl.gettrophyparam(), new int[9, 63], 0, maintl.StageTable[1],
                freeslot, true, maintl.nowskilllv[sindex]);
              maintl.enemyIArr[freeslot - 3].sprite = maintl.CharSprite[64];
            } else {
              for (int i = 3; i < 9; i++) {
                if (pstat[i].hp < 1 || pstat[i].id == 0) {
                  pstat[i].setparam(64, maintl.nowlv(), GameMgr.unitstatus, new int[63], maintl.gettrophyparam(), new int[9, 63], 0, maintl.StageTable[1], i, true, maintl.nowskilllv[sindex]);
                  maintl.enemyIArr[i - 3].sprite = maintl.CharSprite[64];
                  break;
                }
              }
            }
          }
          return false;
        } else {
          if (rennum >= 1 && rentarg <= 2) {
            if (freeslot != 0) {
              pstat[freeslot].setparam(65, pstat[sindex].lv, GameMgr.unitstatus, new int[63], new int[63], new int[9, 63], 0, maintl.StageTable[1], freeslot, true, 0);
              maintl.enemyIArr[freeslot - 3].sprite = maintl.CharSprite[65];
            } else {
              for (int i = 3; i < 9; i++) {
                if (pstat[i].hp < 1 || pstat[i].id == 0) {
                  pstat[i].setparam(65, pstat[sindex].lv, GameMgr.unitstatus, new int[63], new int[63], new int[9, 63], 0, maintl.StageTable[1], i, true, 0);
                  maintl.enemyIArr[i - 3].sprite = maintl.CharSprite[65];
                  break;
                }
              }
            }
          }
          return false;
        }
      }
    }
    if (id == 11) {
      // Each unit 47 at hp below 1 with slv[4] that passes islive is scanned against the other
      // slots in order. Any live same-side ally sets its hp to 1, and a live same-side 47 returns
      // false. An ally in a lower slot than that 47 has already set hp to 1 by then.
      for (int a = 0; a < 9; a++) {
        if (pstat[a].id == 47 && pstat[a].slv[4] > 0 && pstat[a].hp < 1 && islive(pstat, a, 4, barr)) {
          for (int b = 0; b < 9; b++) {
            if (pstat[b].hp > 0 && pstat[b].id == 47 && b != a) {
              if ((b < 3 && a < 3) || (b >= 3 && a >= 3)) {
                return false;
              }
            }
            if (pstat[b].hp > 0 && pstat[b].id != 0 && b != a) {
              if ((b < 3 && a < 3) || (b >= 3 && a >= 3)) {
                pstat[a].hp = 1;
              }
            }
          }
        }
      }
    }
    // Hook 12 is true when target unit 41 passes islive and the caster's hit minus the target's
    // avd is below skill 218 column 1. For example, hit 90 and avd 70 against 25 gives 20 < 25.
    if (id == 12 && pstat[tindex].id == 41 && pstat[tindex].slv[3] > 0 && pstat[sindex].hit - pstat[tindex].avd < skilldata[218, pstat[tindex].slv[3] - 1, 1]
      && islive(pstat, tindex, 3, barr)) {
      return true;
    }
    if (id == 13 && pstat[tindex].id == 55 && pstat[tindex].slv[3] > 0) {
      return true;
    }
    // Hook 14 casts skill 229 from target unit 19's slot, like hook 5's target branch, and ends
    // with false.
    if (id == 14 && pstat[tindex].id == 19 && pstat[tindex].slv[3] > 0 && islive(pstat, tindex, 3, barr)) {
      skills(229, pstat[tindex].slv[3] - 1, tindex, pstat, barr, maintl, 3);
    }
    // Each live opposing unit 15 with slv[4] rolls a percent chance on skill 230 in slot order.
    // The first that wins and passes islive gives true.
    if (id == 15) {
      for (int a = 0; a < 9; a++) {
        if (pstat[a].id == 15 && pstat[a].slv[4] > 0 && pstat[a].hp > 0) {
          if (((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3))) {
            if (skilldata[230, pstat[a].slv[4] - 1, 1] > UnityEngine.Random.Range(0.0f, 100.0f) && islive(pstat, a, 4, barr)) {
              return true;
            }
          }
        }
      }
    }
    // Hook 16 is true for a single-target skill with negative column 1, meta column 2 of 1 and
    // column 0 not 5. It also needs a live opposing unit that is 53 or 46 passing its slv and
    // islive checks, or one with islockon set.
    if (id == 16 && skilldata[sskillid, 0, 1] < 0 && skillmeta[sskillid, 2] == 1 && issingletarget(sskillid) && skilldata[sskillid, 0, 0] != 5) {
      for (int a = 0; a < 9; a++) {
        if (pstat[a].hp > 0) {
          if ((pstat[a].id == 53 && pstat[a].slv[3] > 0 && islive(pstat, a, 3, barr)) || (pstat[a].id == 46 && pstat[a].slv[1] > 0 && islive(pstat, a, 1, barr))
            || pstat[a].islockon) {
            if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
              return true;
            }
          }
        }
      }
    }
    if (id == 17) {
      for (int a = 0; a < 9; a++) {
        // Integer division truncates the hp percent, so hp 29 of 100 gives 29 and passes a
        // threshold of 30. Unit 53 must oppose tindex, and tindex must hold a live nonzero unit.
        if (pstat[a].hp > 0 && pstat[a].id == 53 && pstat[a].slv[4] > 0 && skilldata[237, pstat[a].slv[4] - 1, 1] > (100 * pstat[a].hp) / pstat[a].mhp
          && pstat[tindex].hp > 0 && pstat[tindex].id != 0) {
          if ((tindex < 3 && a >= 3) || (tindex >= 3 && a < 3)) {
            if (islive(pstat, a, 4, barr)) {
              return true;
            }
          }
        }
      }
    }
    if (id == 23) {
      for (int a = 0; a < 9; a++) {
        // Hook 23 applies to a live target other than 66 or 67. It is true when a live same-side
        // 66 other than the target, or any live opposing 67, has slv[3] and passes islive.
        if (pstat[a].hp > 0 && pstat[a].id == 66 && pstat[a].slv[3] > 0 && pstat[tindex].hp > 0 && pstat[tindex].id != 0 && pstat[tindex].id != 66 && pstat[tindex].id != 67 && tindex != a) {
          if ((tindex < 3 && a < 3) || (tindex >= 3 && a >= 3)) {
            if (islive(pstat, a, 3, barr)) {
              return true;
            }
          }
        }
        if (pstat[a].hp > 0 && pstat[a].id == 67 && pstat[a].slv[3] > 0 && pstat[tindex].hp > 0 && pstat[tindex].id != 0 && pstat[tindex].id != 66 && pstat[tindex].id != 67) {
          if ((tindex < 3 && a >= 3) || (tindex >= 3 && a < 3)) {
            if (islive(pstat, a, 3, barr)) {
              return true;
            }
          }
        }
      }
    }
    // In hook 18, the first live unit 54 to win its roll casts skill 239. The hook returns false
    // either way.
    if (id == 18) {
      for (int a = 0; a < 9; a++) {
        if (pstat[a].hp > 0 && pstat[a].id == 54 && pstat[a].slv[4] > 0 && skilldata[239, pstat[a].slv[4] - 1, 2] > UnityEngine.Random.Range(0.0f, 100.0f)) {
          skills(239, pstat[a].slv[4] - 1, a, pstat, barr, maintl, 4);
          return false;
        }
      }
    }
    // In hook 19, the first live unit 23 opposing the caster casts skill 240. The hook returns
    // false either way.
    if (id == 19) {
      for (int a = 0; a < 9; a++) {
        if (pstat[a].hp > 0 && pstat[a].id == 23 && pstat[a].slv[4] > 0) {
          if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
            skills(240, pstat[a].slv[4] - 1, a, pstat, barr, maintl, 4);
            return false;
          }
        }
      }
    }
    if (id == 20 && pstat[sindex].id == 23 && sskillid == 240 && pstat[sindex].slv[4] > 0) {
      return true;
    }
    // Hook 21 is true for a skill that is not single-target with negative column 1, when an
    // opposing unit 41 with slv[2] passes islive. Otherwise it is false.
    if (id == 21) {
      if (skilldata[sskillid, 0, 1] < 0 && !issingletarget(sskillid)) {
        for (int a = 0; a < 9; a++) {
          if (pstat[a].id == 41 && pstat[a].slv[2] > 0 && islive(pstat, a, 4, barr)) {
            if ((sindex < 3 && a >= 3) || (sindex >= 3 && a < 3)) {
              return true;
            }
          }
        }
      }
      return false;
    }
    if (id == 22) {
      // Only slots 0 to 2 are searched. With no unit 59 there, the call falls through to false.
      for (int a = 0; a < 3; a++) {
        if (pstat[a].id == 59 && pstat[a].slv[4] > 0) {
          // Only the first id-59 unit in slots 0 to 2 decides, and the hook returns at once. A
          // fallen enemy (tindex) of rank 0 to 1 uses the table chance, rank 2 to 3 (a boss)
          // doubles it, and rank 4 or more always fails.
          if (pstat[tindex].rank <= 1 && skilldata[227, pstat[a].slv[4] - 1, 1] > UnityEngine.Random.Range(0.0f, 100.0f)) {
            return true;
          } else if (pstat[tindex].rank < 4 && pstat[tindex].rank > 1 && skilldata[227, pstat[a].slv[4] - 1, 1] * 2 > UnityEngine.Random.Range(0.0f, 100.0f)) {
            return true;
          }
          return false;
        }
      }
    }
    // Hook 24 returns false unless the target is unit 16 or 17. A live same-side unit 18 then
    // rolls against half of skill 106 column 1, using integer division, so 40 and 41 both give
    // 20%.
    if (id == 24 && skilldata[sskillid, 0, 1] < 0 && skillmeta[sskillid, 2] == 1 && skilldata[sskillid, 0, 0] != 5) {
      if (pstat[tindex].id != 16 && pstat[tindex].id != 17) {
        return false;
      }
      for (int a = 0; a < 9; a++) {
        if (pstat[a].hp > 0 && pstat[a].id == 18 && pstat[a].slv[4] > 0 && islive(pstat, a, 3, barr)) {
          if ((tindex >= 3 && a >= 3) || (tindex < 3 && a < 3)) {
            if (skilldata[106, pstat[a].slv[4] - 1, 1] / 2 > UnityEngine.Random.Range(0.0f, 100.0f)) {
              return true;
            }
          }
        }
      }
    }
    // This return ends hooks that finish their block without returning, and any id with no block.
    return false;
  }
}
