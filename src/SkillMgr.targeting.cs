/*
 * Battle rules over nine slots, where slots 0-2 form one side and slots 3-8 the other. A slot's
 * bit in a target mask is 0x100 >> slot, so 0x1c0 covers slots 0-2 and 0x3f covers slots 3-8.
 * islive decides whether a fighter may act, using its health and the active BuffArray entries
 * whose enemyid mask names it. searchenemy first sorts every slot into dead, hidden, mover or
 * guard, then narrows the full mask for the requested mode, picking one bit at random or by lowest
 * health ratio where the mode asks for one. confconv and revconv map one mode number to another,
 * ismoveksm4 feeds the mover set, and bitCount sizes masks for the random picks. isskillwait scans
 * the same buff grid to decide whether certain skills should hold off.
 */
using UnityEngine;

public partial class SkillMgr
{
    /// <summary>
    /// Looks for a live fighter with a wanted id. A negative tid matches id -tid in any of the nine
    /// slots, while a positive one matches only on chin's side. A tid above 99 is also read as two
    /// ids, tid / 100 and tid % 100, and either one counts: tid 1205 succeeds on a live ally with
    /// id 12, id 5 or id 1205. tid 0 always gives false. pstat needs at least nine entries.
    /// </summary>
    public static bool findid(int tid, int chin, Pstatus[] pstat)
    {
        if (tid < 0)
        {
            for (int j = 0; j < 9; j++)
            {
                if (-tid == pstat[j].id && pstat[j].hp > 0)
                {
                    return true;
                }
            }
        }
        if (tid > 0)
        {
            for (int k = 0; k < 9; k++)
            {
                // The side test treats slots 0-2 and 3-8 as the two sides, so the matching slot
                // must be on the same side as chin.
                if (tid == pstat[k].id && pstat[k].hp > 0 && ((chin < 3 && k < 3) || (chin >= 3 && k >= 3)))
                {
                    return true;
                }
            }
        }
        // This runs after the plain positive check above, so a value over 99 has already been
        // tried as one whole id before it is split.
        if (tid > 99)
        {
            for (int i = 0; i < 9; i++)
            {
                if (tid / 100 == pstat[i].id && pstat[i].hp > 0 && ((chin < 3 && i < 3) || (chin >= 3 && i >= 3)))
                {
                    return true;
                }
                if (tid % 100 == pstat[i].id && pstat[i].hp > 0 && ((chin < 3 && i < 3) || (chin >= 3 && i >= 3)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Decides whether the fighter in slot chin may use its skill at skillindex. An empty or downed
    /// slot never may. A few exemptions return true before any status is read. Otherwise any active
    /// buff entry naming chin can block the skill.
    /// </summary>
    public bool islive(Pstatus[] pstat, int chin, int skillindex, BuffArray barr)
    {
        if (pstat[chin].hp < 1 || pstat[chin].id == 0)
        {
            return false;
        }
        // Fighter id 39 with a level in slv[2] skips every buff check below.
        if ((pstat[chin].id == 39) && (pstat[chin].slv[2] > 0))
        {
            return true;
        }
        // The skill id is looked up in GameMgr.SkillID by fighter id and skill index, and these
        // four ids are allowed even under the blocking codes below.
        if ((GameMgr.SkillID[pstat[chin].id, skillindex] == 163) || (GameMgr.SkillID[pstat[chin].id, skillindex] == 164) || (GameMgr.SkillID[pstat[chin].id, skillindex] == 169) || (GameMgr.SkillID[pstat[chin].id, skillindex] == 171))
        {
            return true;
        }
        // Scans all 9×5 buff entries. An entry applies only when its enemyid mask has chin's bit;
        // for example, chin 4 tests bit 0x10.
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if ((barr.buffskillstat[i, j].enemyid & ((ushort)(256 >> chin))) <= 0)
                {
                    continue;
                }
                // Codes 30 and 32 with ticks left block every skill.
                if ((barr.buffskillstat[i, j].tstat == 30) && (barr.buffskillstat[i, j].tick > 0))
                {
                    return false;
                }
                // Code 31 blocks every skill except skill id 162.
                if ((barr.buffskillstat[i, j].tstat == 31) && (barr.buffskillstat[i, j].tick > 0) && (GameMgr.SkillID[pstat[chin].id, skillindex] != 162))
                {
                    return false;
                }
                if ((barr.buffskillstat[i, j].tstat == 32) && (barr.buffskillstat[i, j].tick > 0))
                {
                    return false;
                }
                // Code 33 blocks only the skill at index 0, and code 34 only the skills at higher
                // indices.
                if ((barr.buffskillstat[i, j].tstat == 33) && (barr.buffskillstat[i, j].tick > 0) && skillindex == 0)
                {
                    return false;
                }
                if ((barr.buffskillstat[i, j].tstat == 34) && (barr.buffskillstat[i, j].tick > 0) && skillindex > 0)
                {
                    return false;
                }
            }
        }
        // No blocking entry was found, so the fighter may act.
        return true;
    }


    /// <summary>
    /// Maps mode 1 to 0, mode 2 to 10, and modes 3, 4, 6, 7 and 8 to 11. Any other value, including
    /// 5 and 9, comes back unchanged. In searchenemy, 0, 10 and 11 are the modes that span both
    /// sides at once: all visible live slots, the same set without the actor, and one random such
    /// slot that is not a guard.
    /// </summary>
    public int confconv(int target)
    {
        if (target == 1)
        {
            return 0;
        }
        else if (target == 2)
        {
            return 10;
        }
        else if (target == 3)
        {
            return 11;
        }
        else if (target == 4)
        {
            return 11;
        }
        else if (target == 6)
        {
            return 11;
        }
        else if (target == 7)
        {
            return 11;
        }
        else if (target == 8)
        {
            return 11;
        }
        return target;
    }

    /// <summary>
    /// Maps a mode to one that, in searchenemy, mostly aims at the other side: 1 (actor's side) to
    /// 2 (opposite side), 3 (random ally) to 4 (random opponent), 4 to 7, 6 and 7 to 4, and 8 and 9
    /// swap. 2 maps to 12 (allies without the actor) and 12 back to 2, so applying it twice to 1
    /// gives 12, not 1. Unlisted values pass through unchanged.
    /// </summary>
    public int revconv(int target)
    {
        if (target == 1)
        {
            return 2;
        }
        if (target == 2)
        {
            return 12;
        }
        if (target == 3)
        {
            return 4;
        }
        if (target == 4)
        {
            return 7;
        }
        if (target == 6)
        {
            return 4;
        }
        if (target == 7)
        {
            return 4;
        }
        if (target == 8)
        {
            return 9;
        }
        if (target == 9)
        {
            return 8;
        }
        if (target == 12)
        {
            return 2;
        }
        return target;
    }

    /// <summary>
    /// True when the first skilldata entry for the skill is 3 to 9, 11, or 20 and above. In
    /// searchenemy these are the random, self, lowest-health and fighter-id modes.
    /// </summary>
    private bool issingletarget(int sskillid)
    {
        if (((skilldata[sskillid, 0, 0] >= 3) && (skilldata[sskillid, 0, 0] <= 9)) || (skilldata[sskillid, 0, 0] == 11) || (skilldata[sskillid, 0, 0] >= 20))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for a fighter with id 47 whose slv[4] is set and who may use skill index 4 per
    /// islive. It also needs the first other live fighter found on its side, scanning slots upward,
    /// not to be another id 47. For example, with sindex 3, a live id 47 in slot 4 gives false, but
    /// a live id 12 in slot 4 gives true even if slot 5 holds a live id 47. A fighter with no live
    /// allies gets false.
    /// </summary>
    private bool ismoveksm4(int sindex, int sskillid, Pstatus[] pstat, BuffArray barr)
    {
        if ((pstat[sindex].id == 47) && (pstat[sindex].slv[4] > 0) && islive(pstat, sindex, 4, barr))
        {
            for (int i = 0; i < 9; i++)
            {
                if ((pstat[i].hp > 0) && (pstat[i].id == 47) && (i != sindex) && (((i < 3) && (sindex < 3)) || ((i >= 3) && (sindex >= 3))))
                {
                    return false;
                }
                if ((pstat[i].hp > 0) && (pstat[i].id != 0) && (i != sindex) && (((i < 3) && (sindex < 3)) || ((i >= 3) && (sindex >= 3))))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the target bit mask for mode dir as seen from actor slot chin. Single-target modes
    /// give one bit and group modes several. The result is 0 when nothing qualifies or dir is not
    /// handled. tval is negated for any slot where functions.isbad reports code 38, and the
    /// hidden, mover and guard tests below depend on that per-slot sign.
    /// </summary>
    public ushort searchenemy(int chin, int dir, Pstatus[] pstat, BuffArray barr, int tval)
    {
        int i = 0;
        // Starts with all nine slots set; dead and empty slots are cleared in the scan below.
        ushort mask = 0x1ff;
        // Slots with code 39 whose signed tval is negative; most modes drop them.
        ushort hidden = 0;
        // Slots on the actor's side holding id 47 for which ismoveksm4 holds and whose signed
        // tval is positive.
        ushort movers = 0;
        // Slots with ids 62-65 whose signed tval is negative; which two ids count depends on
        // the actor's side.
        ushort guards = 0;
        // Mode 13 is handled before the scan. It gathers downed, non-empty slots whose deathcount
        // is above zero and keeps those on the actor's side.
        if (dir == 13)
        {
            mask = 0;
            for (int j = 0; j < 9; j++)
            {
                if ((pstat[j].hp < 1) && (pstat[j].id != 0) && (pstat[j].deathcount > 0))
                {
                    mask = (ushort)(mask | (0x100 >> j));
                }
            }
            if (chin < 3)
            {
                return (ushort)(mask & 0x1c0);
            }
            return (ushort)(mask & 0x3f);
        }
        // Classifies every slot once. Hidden, mover and guard bits are set whether or not the slot
        // is alive, but mask already drops dead slots, so modes that combine them with mask only
        // see live ones.
        for (i = 0; i < 9; i++)
        {
            if ((pstat[i].hp < 1) || (pstat[i].id == 0))
            {
                mask = (ushort)(mask & ~(0x100 >> i));
            }
            // The ternary flips tval's sign for a slot under code 38, so the same slot can count
            // as hidden for one sign of tval and not for the other.
            if (functions.isbad(pstat, i, 39, barr) && (((functions.isbad(pstat, i, 38, barr) ? -tval : tval)) < 0))
            {
                hidden = (ushort)(hidden | (0x100 >> i));
            }
            if ((pstat[i].id == 47) && this.ismoveksm4(i, 0, pstat, barr) && (((functions.isbad(pstat, i, 38, barr) ? -tval : tval)) > 0))
            {
                if (((chin < 3) && (i < 3)) || ((chin >= 3) && (i >= 3)))
                {
                    movers = (ushort)(movers | (0x100 >> i));
                }
            }
            // Guard bits can come from either side; the actor's side only decides which ids count:
            // 62 and 64 for an actor in slots 0-2, and 63 and 65 otherwise.
            if ((pstat[i].id >= 62) && (pstat[i].id <= 65) && ((functions.isbad(pstat, i, 38, barr) ? -tval : tval)) < 0)
            {
                if (((chin < 3) && ((pstat[i].id == 62) || (pstat[i].id == 64))) || ((chin >= 3) && ((pstat[i].id == 63) || (pstat[i].id == 65))))
                {
                    guards = (ushort)(guards | (0x100 >> i));
                }
            }
        }
        // Mode 0: every visible live slot on both sides.
        if (dir == 0)
        {
            mask = (ushort)(mask & ~hidden);
            return mask;
        }
        // Mode 1: visible live slots on the actor's own side.
        if (dir == 1)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                return (ushort)(mask & 0x1c0);
            }
            return (ushort)(mask & 0x3f);
        }
        // Mode 2: visible live slots on the opposite side.
        if (dir == 2)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                return (ushort)(mask & 0x3f);
            }
            return (ushort)(mask & 0x1c0);
        }
        // Mode 3: one random visible ally that is neither a mover nor a guard.
        if (dir == 3)
        {
            mask = (ushort)(mask & ~hidden);
            mask = (ushort)(mask & ~movers);
            mask = (ushort)(mask & ~guards);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            // Zero or one candidate is returned as is, so the caller gets 0 when no target exists.
            if (this.bitCount(mask) <= 1)
            {
                return mask;
            }
            // Random.Range with int arguments excludes the upper bound, so pick runs from 1 to the
            // candidate count. The loop then returns the pick-th set bit, counting from slot 0.
            // For example, mask 0x0b (slots 5, 7 and 8) with pick 2 returns 0x02, which is slot 7.
            int pick = Random.Range(0, this.bitCount(mask)) + 1;
            for (int k = 0; k < 9; k++)
            {
                if ((mask & (0x100 >> k)) > 0)
                {
                    pick--;
                }
                if (pick <= 0)
                {
                    return (ushort)(mask & (0x100 >> k));
                }
            }
        }
        // Mode 4: one random visible opponent that is not a guard. Movers are only ever set on the
        // actor's side, so they need no clearing here.
        if (dir == 4)
        {
            mask = (ushort)(mask & ~hidden);
            mask = (ushort)(mask & ~guards);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x3f);
            }
            else
            {
                mask = (ushort)(mask & 0x1c0);
            }
            if (this.bitCount(mask) <= 1)
            {
                return mask;
            }
            int pick = Random.Range(0, this.bitCount(mask)) + 1;
            for (int m = 0; m < 9; m++)
            {
                if ((mask & (0x100 >> m)) > 0)
                {
                    pick--;
                }
                if (pick <= 0)
                {
                    return (ushort)(mask & (0x100 >> m));
                }
            }
        }
        // Mode 5: the actor alone, whatever its state.
        if (dir == 5)
        {
            return (ushort)(0x100 >> chin);
        }
        // Mode 6: the visible ally, excluding movers and guards, with the lowest hp/mhp.
        if (dir == 6)
        {
            mask = (ushort)(mask & ~hidden);
            mask = (ushort)(mask & ~movers);
            mask = (ushort)(mask & ~guards);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            if (this.bitCount(mask) <= 1)
            {
                return mask;
            }
            int lowest = 0;
            float minRatio = 1000f;
            // The strict comparison keeps the lowest slot on ties. For example, 30/100 = 0.3 loses
            // to 50/200 = 0.25.
            for (int n = 0; n < 9; n++)
            {
                if ((mask & (0x100 >> n)) > 0)
                {
                    float ratio = 1f * pstat[n].hp / pstat[n].mhp;
                    if (minRatio > ratio)
                    {
                        minRatio = ratio;
                        lowest = n;
                    }
                }
            }
            return (ushort)(mask & (0x100 >> lowest));
        }
        // Mode 7: like mode 3, but the actor itself is also excluded.
        if (dir == 7)
        {
            mask = (ushort)(mask & ~hidden);
            mask = (ushort)(mask & ~movers);
            mask = (ushort)(mask & ~((ushort)(256 >> chin)));
            mask = (ushort)(mask & ~guards);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            if (this.bitCount(mask) <= 1)
            {
                return mask;
            }
            int pick = Random.Range(0, this.bitCount(mask)) + 1;
            for (int slot = 0; slot < 9; slot++)
            {
                if ((mask & (0x100 >> slot)) > 0)
                {
                    pick--;
                }
                if (pick <= 0)
                {
                    return (ushort)(mask & (0x100 >> slot));
                }
            }
        }
        // Mode 8: one random opponent that is not a guard. Hidden slots are preferred rather than
        // dropped, so when any live opponent is hidden, the pick is made among the hidden ones
        // only.
        if (dir == 8)
        {
            mask = (ushort)(mask & ~guards);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x3f);
            }
            else
            {
                mask = (ushort)(mask & 0x1c0);
            }
            if ((hidden & mask) > 0)
            {
                mask = (ushort)(mask & hidden);
            }
            if (this.bitCount(mask) <= 1)
            {
                return mask;
            }
            int pick = Random.Range(0, this.bitCount(mask)) + 1;
            for (int slot = 0; slot < 9; slot++)
            {
                if ((mask & (0x100 >> slot)) > 0)
                {
                    pick--;
                }
                if (pick <= 0)
                {
                    return (ushort)(mask & (0x100 >> slot));
                }
            }
        }
        // Mode 9: the same hidden preference applied across both sides, without the actor, movers
        // or guards.
        if (dir == 9)
        {
            mask = (ushort)(mask & ~((ushort)(256 >> chin)));
            mask = (ushort)(mask & ~movers);
            mask = (ushort)(mask & ~guards);
            if ((hidden & mask) > 0)
            {
                mask = (ushort)(mask & hidden);
            }
            if (this.bitCount(mask) <= 1)
            {
                return mask;
            }
            int pick = Random.Range(0, this.bitCount(mask)) + 1;
            for (int slot = 0; slot < 9; slot++)
            {
                if ((mask & (0x100 >> slot)) > 0)
                {
                    pick--;
                }
                if (pick <= 0)
                {
                    return (ushort)(mask & (0x100 >> slot));
                }
            }
        }
        // Mode 10: all visible live slots on both sides except the actor.
        if (dir == 10)
        {
            mask = (ushort)(mask & ~hidden);
            mask = (ushort)(mask & ~((ushort)(256 >> chin)));
            return mask;
        }
        // Mode 11: one random slot from mode 10's set, with guards removed.
        if (dir == 11)
        {
            mask = (ushort)(mask & ~hidden);
            mask = (ushort)(mask & ~((ushort)(256 >> chin)));
            mask = (ushort)(mask & ~guards);
            if (this.bitCount(mask) <= 1)
            {
                return mask;
            }
            int pick = Random.Range(0, this.bitCount(mask)) + 1;
            for (int slot = 0; slot < 9; slot++)
            {
                if ((mask & (0x100 >> slot)) > 0)
                {
                    pick--;
                }
                if (pick <= 0)
                {
                    return (ushort)(mask & (0x100 >> slot));
                }
            }
        }
        // Mode 12: visible live allies except the actor.
        if (dir == 12)
        {
            mask = (ushort)(mask & ~hidden);
            mask = (ushort)(mask & ~((ushort)(256 >> chin)));
            if (chin < 3)
            {
                return (ushort)(mask & 0x1c0);
            }
            return (ushort)(mask & 0x3f);
        }
        // Mode 14: every live opponent, including hidden ones and guards.
        if (dir == 14)
        {
            if (chin < 3)
            {
                return (ushort)(mask & 0x3f);
            }
            return (ushort)(mask & 0x1c0);
        }
        // Modes 20 to 26 keep the visible live slots on one side that hold one fighter id: 20, 21
        // and 22 take ids 5, 2 and 13 on the actor's side, 24 and 23 take id 14 on the own and
        // opposite side, and 26 and 25 do the same for id 55.
        if (dir == 20)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            for (i = 0; i < 9; i++)
            {
                if (pstat[i].id != 5)
                {
                    mask = (ushort)(mask & ~((ushort)(256 >> i)));
                }
            }
            // Mode 20 always adds the actor's own bit, whatever its id or health.
            return (ushort)(mask | (0x100 >> chin));
        }
        if (dir == 21)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            for (i = 0; i < 9; i++)
            {
                if (pstat[i].id != 2)
                {
                    mask = (ushort)(mask & ~((ushort)(256 >> i)));
                }
            }
            return mask;
        }
        if (dir == 22)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            for (i = 0; i < 9; i++)
            {
                if (pstat[i].id != 13)
                {
                    mask = (ushort)(mask & ~((ushort)(256 >> i)));
                }
            }
            return mask;
        }
        if (dir == 23)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x3f);
            }
            else
            {
                mask = (ushort)(mask & 0x1c0);
            }
            for (i = 0; i < 9; i++)
            {
                if (pstat[i].id != 14)
                {
                    mask = (ushort)(mask & ~((ushort)(256 >> i)));
                }
            }
            return mask;
        }
        if (dir == 24)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            for (i = 0; i < 9; i++)
            {
                if (pstat[i].id != 14)
                {
                    mask = (ushort)(mask & ~((ushort)(256 >> i)));
                }
            }
            return mask;
        }
        if (dir == 25)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x3f);
            }
            else
            {
                mask = (ushort)(mask & 0x1c0);
            }
            for (i = 0; i < 9; i++)
            {
                if (pstat[i].id != 55)
                {
                    mask = (ushort)(mask & ~((ushort)(256 >> i)));
                }
            }
            return mask;
        }
        if (dir == 26)
        {
            mask = (ushort)(mask & ~hidden);
            if (chin < 3)
            {
                mask = (ushort)(mask & 0x1c0);
            }
            else
            {
                mask = (ushort)(mask & 0x3f);
            }
            for (i = 0; i < 9; i++)
            {
                if (pstat[i].id != 55)
                {
                    mask = (ushort)(mask & ~((ushort)(256 >> i)));
                }
            }
            return mask;
        }
        // Any mode not handled above yields an empty mask.
        return 0;
    }

    /// <summary>
    /// Returns true when skill id should hold off for the actor in chin, based on the slots and the
    /// buff grid. Ids it does not handle return false. Each buff test compares an entry's enemyid
    /// mask with the side masks 0x1c0 and 0x3f.
    /// </summary>
    public bool isskillwait(int enemyid, int chin, int id, Pstatus[] pstat, BuffArray barr, GameMgr maintl, int sklindex)
    {
        // Ids 233-235 wait only when all six slots 3-8 hold live fighters and fewer than two of
        // them have ids 62-67. Otherwise they skip the checks below and end at the final
        // false.
        if (((id == 233) || (id == 234)) || (id == 235))
        {
            int aliveCount = 0;
            int specialCount = 0;
            for (int i = 3; i < 9; i++)
            {
                if ((pstat[i].hp > 0) && (pstat[i].id != 0))
                {
                    aliveCount++;
                }
                if ((pstat[i].id >= 62) && (pstat[i].id <= 67) && (pstat[i].hp > 0))
                {
                    specialCount++;
                }
            }
            if ((aliveCount == 6) && (specialCount < 2))
            {
                return true;
            }
        }
        // Skill 170 waits unless some entry naming the opposite side has code 39 or an active
        // code 2-29 with positive tval. Code 39 counts even when isact is not 1.
        if (id == 170)
        {
            for (int j = 0; j < 9; j++)
            {
                for (int m = 0; m < 5; m++)
                {
                    if (((barr.buffskillstat[j, m].tstat == 39) || ((((barr.buffskillstat[j, m].tstat > 1) && (barr.buffskillstat[j, m].tstat < 30)) && (barr.buffskillstat[j, m].tval > 0)) && (barr.buffskillstat[j, m].isact == 1))) && (((chin < 3) && ((barr.buffskillstat[j, m].enemyid & 0x3f) > 0)) || ((chin >= 3) && ((barr.buffskillstat[j, m].enemyid & 0x1c0) > 0))))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        // Skill 169 waits unless an active entry with a code from 30 to 37 names a slot on the
        // actor's side.
        if (id == 169)
        {
            for (int j = 0; j < 9; j++)
            {
                for (int m = 0; m < 5; m++)
                {
                    if (((barr.buffskillstat[j, m].tstat >= 30) && (barr.buffskillstat[j, m].tstat < 38)) && (barr.buffskillstat[j, m].isact == 1))
                    {
                        if ((chin < 3) && ((barr.buffskillstat[j, m].enemyid & 0x1c0) > 0))
                        {
                            return false;
                        }
                        if ((chin >= 3) && ((barr.buffskillstat[j, m].enemyid & 0x3f) > 0))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        // Skills 164 and 165 wait unless an active entry on the actor's side has either a code
        // 2-29 with negative tval or any code 30-37.
        if ((id == 164) || (id == 165))
        {
            for (int j = 0; j < 9; j++)
            {
                for (int m = 0; m < 5; m++)
                {
                    if (((barr.buffskillstat[j, m].tstat > 1) && (barr.buffskillstat[j, m].tstat < 30)) && ((barr.buffskillstat[j, m].tval < 0) && (barr.buffskillstat[j, m].isact == 1)))
                    {
                        if ((chin < 3) && ((barr.buffskillstat[j, m].enemyid & 0x1c0) > 0))
                        {
                            return false;
                        }
                        if ((chin >= 3) && ((barr.buffskillstat[j, m].enemyid & 0x3f) > 0))
                        {
                            return false;
                        }
                    }
                    if (((barr.buffskillstat[j, m].tstat >= 30) && (barr.buffskillstat[j, m].tstat < 38)) && (barr.buffskillstat[j, m].isact == 1))
                    {
                        if ((chin < 3) && ((barr.buffskillstat[j, m].enemyid & 0x1c0) > 0))
                        {
                            return false;
                        }
                        if ((chin >= 3) && ((barr.buffskillstat[j, m].enemyid & 0x3f) > 0))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        // Skill 167 waits unless an active code 2-29 entry with positive tval names the opposite
        // side.
        if (id == 167)
        {
            for (int j = 0; j < 9; j++)
            {
                for (int m = 0; m < 5; m++)
                {
                    if (((((barr.buffskillstat[j, m].tstat > 1) && (barr.buffskillstat[j, m].tstat < 30)) && (barr.buffskillstat[j, m].tval > 0)) && (barr.buffskillstat[j, m].isact == 1)) && ((chin < 3) && ((barr.buffskillstat[j, m].enemyid & 0x3f) > 0)))
                    {
                        return false;
                    }
                    if (((((barr.buffskillstat[j, m].tstat > 1) && (barr.buffskillstat[j, m].tstat < 30)) && (barr.buffskillstat[j, m].tval > 0)) && (barr.buffskillstat[j, m].isact == 1)) && ((chin >= 3) && ((barr.buffskillstat[j, m].enemyid & 0x1c0) > 0)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        // Skill 172 waits unless such an active positive code 2-29 entry exists anywhere,
        // whatever its enemyid.
        if (id == 172)
        {
            for (int j = 0; j < 9; j++)
            {
                for (int m = 0; m < 5; m++)
                {
                    if (((((barr.buffskillstat[j, m].tstat > 1) && (barr.buffskillstat[j, m].tstat < 30)) && (barr.buffskillstat[j, m].tval > 0)) && (barr.buffskillstat[j, m].isact == 1)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts set bits by parallel pairwise sums: 2-bit counts, then 4-bit, then 8-bit, with the
    /// final mask keeping the total of up to 16. For example, 0x0b gives 0x0b - 0x05 = 0x06 (pair
    /// counts 1 and 2), then 2 + 1 = 3, and the later steps leave 3.
    /// </summary>
    public ushort bitCount(ushort i)
    {
        i = (ushort)(i - (((ushort)((i >> 1) & 0x5555))));
        i = (ushort)(((ushort)(i & 0x3333)) + ((ushort)((i >> 2) & 0x3333)));
        i = (ushort)(((ushort)(i + ((ushort)(i >> 4)))) & 0xf0f);
        i = (ushort)(i + (i >> 8));
        return (ushort)(i & 0x3f);
    }

    /// <summary>
    /// Writes i's binary digits as a decimal number, with the lowest bit in the ones place: 0x0b
    /// becomes 1011, and a full nine-slot mask 0x1ff becomes 111111111. Inputs with more than ten
    /// significant bits give a number beyond int range, which wraps.
    /// </summary>
    private int dtb(ushort i)
    {
        int result = 0;
        int place = 1;
        while (i > 0)
        {
            result += (i % 2) * place;
            i = (ushort)(i / 2);
            place *= 10;
        }
        return result;
    }
}
