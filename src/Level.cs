/*
 * Keeps the scrolling tile world. tiles is a 44 by 15 grid whose first 26 columns are drawn, and
 * dtiles holds the 8 columns that have scrolled out of it and are being pulled into the black
 * hole. update moves the camera at a speed that rises with score. Each time the camera passes 32
 * pixels, shiftTiles moves every column one place left, hands a column to dtiles, moves the player
 * and enemies to match and calls loadTerrain. loadTerrain builds a new chunk at the right edge
 * once eight columns have shifted in, and updateVoid animates dtiles once GM.voidsize exceeds
 * 0.33.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EscapeGame {
    public class Level {
        /// <summary>
        /// Tile ids placed here: -1 empty; 1, 0 and 2 a platform's left, middle and right top; 3, 4
        /// and 5 the fill under each; 6, 7 and 10 to 14 solid block rows; 15 and 16 a stair step
        /// and the fill under it.
        /// </summary>
        public Tile[,] tiles = new Tile[44 /*width*/, 15 /*height*/];
        /// <summary>
        /// Columns that left tiles, oldest at index 0; each shift drops index 0 and appends at
        /// index 7.
        /// </summary>
        public Tile[,] dtiles = new Tile[8, 15];
        /// <summary>
        /// Surface row of the last chunk, raised by 3 or 5 when block rows were added; it starts at
        /// 9, the ground row.
        /// </summary>
        public int previousHeight;
        /// <summary>
        /// Pixel scroll within the current 32-pixel column; update keeps it below 32.
        /// </summary>
        public int camOff = 0;
        /// <summary>
        /// Random jitter values refreshed each frame once the title passes 10 s or play is running;
        /// their range grows with scroll speed.
        /// </summary>
        public int eqoffx = 0;
        public int eqoffy = 0;
        public int levelOff = 0;
        /// <summary>
        /// Columns shifted in since the last chunk; loadTerrain waits until this reaches 8.
        /// </summary>
        public int emptyColumns = 0;
        public Level() {
            initialize();
        }
        public void update(GameTime gt) {
            // Scroll speed in pixels per frame: 1 below 100000 points, one more per further
            // 100000, capped at 4; a score of 250000 gives floor(2.5)+1 = 3.
            int accl = Math.Min(4,Math.Max(1,(int)Math.Floor(GM.score / 100000.0)+1));
            if (GM.gs == GS.Running) {
                int cam2 = camOff;
                camOff += accl;
                // After death the camera keeps scrolling at a fixed 4, whatever the score.
                if (!GM.player.isAlive) camOff = cam2 + 4;
                // If the player comes within 300 pixels of the right edge of the 800-pixel view,
                // the camera jumps to put the player 500 pixels into it.
                if (camOff + 800 < GM.player.pos.X+300 && GM.player.isAlive) camOff = (int)GM.player.pos.X - 500;
                // cam2 now holds this frame's scroll distance; the layers move by 0.9, 0.75, 0.65
                // and 0.5 of it, nearest layer first.
                cam2 = camOff - cam2;
                GM.bgOff[3] += (1.8f*cam2)/2;
                GM.bgOff[2] += (1.5f*cam2)/2;
                GM.bgOff[1] += (1.3f*cam2)/2;
                GM.bgOff[0] += cam2/2f;
                for (int i = 0; i < 4; i++) {
                    if (GM.bgOff[i] >= 1200) GM.bgOff[i] = 0;
                }
                // A whole tile has scrolled, so camOff keeps the remainder. Each column scores 100
                // points while the player is alive and not being pulled in.
                if (camOff >= 32) {
                    camOff -= 32;
                    shiftTiles();
                    levelOff++;
                    if (GM.player.isAlive && !GM.player.isBeingSuckedIntoTheBlackHoleOfDoom) GM.score += 100;
                }
            }
            if (GM.titletime>10 || GM.gs==GS.Running) {
                // Random.Next excludes its upper bound, so each offset falls between -accl-1 and
                // accl; at speed 1 that is -2 to 1.
                eqoffx = GM.rand.Next(-accl - 1, accl + 1);
                eqoffy = GM.rand.Next(-accl - 1, accl + 1);
            }
            updateVoid();
        }
        /// <summary>
        /// Only tile columns 0 to 25 are drawn. dtiles already released draw at their own moving
        /// position, while those still waiting draw at column x-4 on the title or menu and x-3
        /// while running.
        /// </summary>
        public void draw(SpriteBatch sb) {
            for (int x = 0; x < 26; x++)
                for (int y = 0; y < 15; y++) {
                    tiles[x,y].draw(x,y, sb);
                    if (x < 8) {
                        if (dtiles[x,y].delay <= 0) dtiles[x,y].draw(dtiles[x, y].pos.X, dtiles[x, y].pos.Y, sb);
                        else {
                            if (GM.gs == GS.Title || GM.gs == GS.Menu) dtiles[x, y].draw(x - 4, y, sb);
                            else dtiles[x, y].draw(x - 3, y, sb);
                        }
                    }
                }
        }
        /// <summary>
        /// Builds a flat start: rows 0 to 8 empty, row 9 a platform top and rows 10 to 14 fill,
        /// with the right-end pieces in column 43. Columns 0 to 3 then move into dtiles 4 to 7 so
        /// the void has ground to pull in, and dtiles 0 to 3 stay empty.
        /// </summary>
        private void initialize() {
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 15; y++) dtiles[x, y] = new Tile(-1, TT.Air);
            for (int x = 0; x < 44; x++)
                for (int y = 0; y < 9; y++) tiles[x, y] = new Tile(-1, TT.Air);
            for (int x = 0; x < 44; x++) tiles[x, 9] = new Tile(0, TT.Platform);
            for (int x = 0; x < 44; x++)
                for (int y = 10; y < 15; y++) tiles[x, y] = new Tile(4, TT.Air);
            tiles[43, 9] = new Tile(2, TT.Platform);
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 9; y++) tiles[x, y] = new Tile(-1, TT.Air);
            for (int y = 10; y < 15; y++) tiles[43, y] = new Tile(5, TT.Air);
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 15; y++) {
                    dtiles[4 + x, y] = tiles[x, y];
                    tiles[x, y] = new Tile(-1, TT.Air);
                }
            previousHeight = 9;
        }
        public void loadTerrain() {
            // Runs only after eight shifted columns, so chunks stand apart with gaps. width is 4
            // to emptyColumns+4 and height a row from 6 to 14; the chunk spans columns 43-width to
            // 43, so width 6 covers 37 to 43.
            if (emptyColumns >= 8) {
                int width = GM.rand.Next(4, emptyColumns+5), height = GM.rand.Next(6, 15), yy;
                // A piece is written only over empty, fill or block cells, not over another
                // platform top. The fill below stops at the first top with id 0, 1 or 2, so
                // overlapping chunks keep their surfaces.
                if (tiles[43 - width, height].id == -1 || tiles[43 - width, height].id == 4 || tiles[43 - width, height].id==3 || tiles[43 - width, height].id==5 || (tiles[43 - width, height].id>=6 && tiles[43 - width, height].id <= 14)) {
                    tiles[43 - width, height] = new Tile(1, TT.Platform);
                    for (yy = height + 1; yy < 15; yy++) {
                        if (tiles[43 - width, yy].id == -1 || tiles[43 - width, yy].id == 4 || tiles[43 - width, yy].id==3 || tiles[43 - width, yy].id==5) tiles[43 - width, yy] = new Tile(3, TT.Air);
                        else if (tiles[43 - width, yy].id == 0 || tiles[43 - width, yy].id == 1||tiles[43 - width, yy].id == 2)
                            break;
                    }
                }
                for (int x = 43 - width + 1; x < 43; x++) {
                    if (tiles[x, height].id == -1 || tiles[x, height].id == 4 || tiles[x, height].id == 3 || tiles[x, height].id == 5 || (tiles[x, height].id >= 6 && tiles[x, height].id <= 14)) {
                        tiles[x, height] = new Tile(0, TT.Platform);
                        for (yy = height + 1; yy < 15; yy++) {
                            if (tiles[x, yy].id == -1 || tiles[x, yy].id == 4 || tiles[x, yy].id==3 || tiles[x, yy].id==5) tiles[x, yy] = new Tile(4, TT.Air);
                            else if (tiles[x, yy].id == 0 || tiles[x, yy].id == 1||tiles[x, yy].id == 2)
                                break;
                        }
                    }
                }
                if (tiles[43, height].id == -1 || tiles[43, height].id == 4 || tiles[43, height].id==3 || tiles[43, height].id==5 || (tiles[43, height].id >= 6 && tiles[43, height].id <= 14)) {
                    tiles[43, height] = new Tile(2, TT.Platform);
                    for (yy = height + 1; yy < 15; yy++) {
                        if (tiles[43, yy].id == -1 || tiles[43, yy].id == 4 || tiles[43, yy].id==3 || tiles[43, yy].id==5) tiles[43, yy] = new Tile(5, TT.Air);
                        else if (tiles[43, yy].id == 0 || tiles[43, yy].id == 1||tiles[43, yy].id == 2)
                            break;
                    }
                }
                // One chunk in eight gets a ground enemy standing on a random column of its top.
                if (GM.rand.Next(8) == 0) GM.addEnemy(0, 43-GM.rand.Next(1, width), height-1);
                int add = 0;
                if (width>=6 && height>= 4 && GM.rand.Next(5) == 0) {
                    Boolean hasStache = false;
                    // add records the raised surface, three rows up, for previousHeight.
                    add = -3;
                    for (int x = 2; x < width-1; x++) {
                        if (tiles[43 - width + x, height - 3].id == -1) {
                            // With s = 60, r of 0 to 27 gives block 6, and r of 55 to 59 gives ids
                            // 10 to 14 for the first such roll only. hasStache blocks later 55 to
                            // 59 rolls, which fall through to block 7 like every other value.
                            int s = 60;
                            int r = GM.rand.Next(s);
                            if (r <= s / 2 - 3) tiles[43 - width + x, height - 3] = new Tile(6, TT.Solid);
                            else if (r > s - 6 && !hasStache) {
                                hasStache = true;
                                if (r == s - 5) tiles[43 - width + x, height - 3] = new Tile(10, TT.Solid);
                                else if (r == s - 4) tiles[43 - width + x, height - 3] = new Tile(11, TT.Solid);
                                else if (r == s - 3) tiles[43 - width + x, height - 3] = new Tile(12, TT.Solid);
                                else if (r == s - 2) tiles[43 - width + x, height - 3] = new Tile(13, TT.Solid);
                                else if (r == s - 1) tiles[43 - width + x, height - 3] = new Tile(14, TT.Solid);
                            }
                            else tiles[43 - width + x, height - 3] = new Tile(7, TT.Solid);
                        }
                    }
                    if (GM.rand.Next(8) == 0) GM.addEnemy(0, 43-GM.rand.Next(3,width-2), height - 4);
                    // A second block row six rows above the top, built on chunks at least 8 wide
                    // with height at least 7, in one case in five where the first row was built.
                    // Here s = 20: r 0 to 7 gives 6, 8 to 14 gives 7, and 15 to 19 give 10 to 14,
                    // with no one-per-row limit.
                    if (width >= 8 && height>=7 && GM.rand.Next(5) == 0) {
                        add = -5;
                        for (int x = 3; x < width - 2; x++) {
                            if (tiles[43 - width + x, height - 6].id == -1) {
                                int s = 20;
                                int r = GM.rand.Next(s);
                                if (r <= s / 2 - 3) tiles[43 - width + x, height - 6] = new Tile(6, TT.Solid);
                                else if (r <= s - 6) tiles[43 - width + x, height - 6] = new Tile(7, TT.Solid);
                                else {
                                    if (r == s - 5) tiles[43 - width + x, height - 6] = new Tile(10, TT.Solid);
                                    else if (r == s - 4) tiles[43 - width + x, height - 6] = new Tile(11, TT.Solid);
                                    else if (r == s - 3) tiles[43 - width + x, height - 6] = new Tile(12, TT.Solid);
                                    else if (r == s - 2) tiles[43 - width + x, height - 6] = new Tile(13, TT.Solid);
                                    else if (r == s - 1) tiles[43 - width + x, height - 6] = new Tile(14, TT.Solid);
                                }
                            }
                        }
                        int type = GM.rand.Next(2);
                        // A type 0 ground enemy spawns one row lower than a type 1 sky enemy.
                        if (GM.rand.Next(8) == 0) GM.addEnemy(type, 43 - GM.rand.Next(4, width-3), height - 4-type);
                    }
                    else if (GM.rand.Next(8) == 0 && height >= 7) GM.addEnemy(1, 43 - GM.rand.Next(4, Math.Max(4,width-3)), height-6);
                }
                else if (GM.rand.Next(8) == 0 && height >= 4) GM.addEnemy(1, 43 - GM.rand.Next(1, width), height - 3);
                // Stairs are built when the new top is more than three rows above previousHeight.
                // Steps run leftward from the chunk's left end, each one column left and two rows
                // down, until they pass previousHeight. Example: height 6 and previousHeight 11
                // place steps at row 8, column 43-width-2, and row 10, column 43-width-3.
                if (height < previousHeight - 3) {
                    for (int i = 1; height + 2 * i <= previousHeight; i++) {
                        if (tiles[43 - width - 1 - i, height + 2 * i].id == -1 || tiles[43 - width - 1 - i, height + 2 * i].id==4) {
                            int s = 60;
                            int r = GM.rand.Next(s);
                            // 55 of 60 rolls lay a step with id 15; the other 5 put one of blocks
                            // 10 to 14 there instead.
                            if (r <= s - 6) {
                                tiles[43 - width - 1 - i, height + 2 * i] = new Tile(15, TT.Platform);
                                // If the cell to the right holds stair fill, chunk fill or a left
                                // cap, the step joins it: the step becomes a left cap and the
                                // neighbour turns into matching fill or a middle top.
                                if (tiles[43 - width - i, height + 2 * i].id == 16) {
                                    tiles[43 - width - 1 - i, height + 2 * i] = new Tile(1, TT.Platform);
                                    tiles[43 - width - i, height + 2 * i] = new Tile(5, TT.Air);
                                }
                                if (tiles[43 - width - i, height + 2 * i].id == 3) {
                                    tiles[43 - width - 1 - i, height + 2 * i] = new Tile(1, TT.Platform);
                                    tiles[43 - width - i, height + 2 * i] = new Tile(4, TT.Air);
                                }
                                if (tiles[43 - width - i, height + 2 * i].id == 1) {
                                    tiles[43 - width - 1 - i, height + 2 * i] = new Tile(1, TT.Platform);
                                    tiles[43 - width - i, height + 2 * i] = new Tile(0, TT.Platform);
                                }
                                // Fill under the step uses id 16 down to the first platform top.
                                // Where the right neighbour's column holds 16 or 3, the pair is
                                // rewritten as left and middle or right fill so the joined columns
                                // match.
                                for (yy = height + 2 * i+1; yy < 15; yy++) {
                                    if (tiles[43 - width - 1 - i, yy].id == -1 || tiles[43 - width - 1 - i, yy].id == 4 || tiles[43 - width - 1 - i, yy].id==3 || tiles[43 - width - 1 - i, yy].id==5) tiles[43 - width - 1 - i, yy] = new Tile(16, TT.Air);
                                    else if (tiles[43 - width - 1 - i, yy].id == 0 || tiles[43 - width - 1 - i, yy].id == 1 || tiles[43 - width - 1 - i, yy].id == 2)
                                        break;
                                    if (tiles[43 - width - i, yy].id == 16) {
                                        tiles[43 - width - 1 - i, yy] = new Tile(3, TT.Air);
                                        tiles[43 - width - i, yy] = new Tile(5, TT.Air);
                                    }
                                    if (tiles[43 - width - i, yy].id == 3) {
                                        tiles[43 - width - 1 - i, yy] = new Tile(3, TT.Air);
                                        tiles[43 - width - i, yy] = new Tile(4, TT.Air);
                                    }
                                }
                            }
                            else {
                                if (r == s - 5) tiles[43 - width - 1 - i, height + 2 * i] = new Tile(10, TT.Solid);
                                else if (r == s - 4) tiles[43 - width - 1 - i, height + 2 * i] = new Tile(11, TT.Solid);
                                else if (r == s - 3) tiles[43 - width - 1 - i, height + 2 * i] = new Tile(12, TT.Solid);
                                else if (r == s - 2) tiles[43 - width - 1 - i, height + 2 * i] = new Tile(13, TT.Solid);
                                else if (r == s - 1) tiles[43 - width - 1 - i, height + 2 * i] = new Tile(14, TT.Solid);
                            }
                        }
                    }
                }
                // Stores this chunk's surface for the next stair check and restarts the gap count.
                previousHeight = height + add;
                emptyColumns = 0;
            }
        }
        /// <summary>
        /// Moves the world one column left. dtiles drops index 0 and takes the column that ends up
        /// at tiles[4]; columns 0 to 4 and 43 are then cleared, which keeps the left five columns
        /// empty and frees the right edge for loadTerrain. The player, its landing position and the
        /// enemies move 32 pixels left so they stay on the same tiles.
        /// </summary>
        public void shiftTiles() {
            for (int x = 1; x < 8; x++)
                for (int y = 0; y < 15; y++)
                    dtiles[x-1, y] = dtiles[x, y];
            for (int x = 4; x < 44; x++)
                for (int y = 0; y < 15; y++) {
                    tiles[x - 1, y] = tiles[x, y];
                }
            for (int y = 0; y < 15; y++) dtiles[7, y] = tiles[4, y];
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 15; y++) tiles[x, y] = new Tile(-1, TT.Air);
            for (int y = 0; y < 15; y++) tiles[43, y] = new Tile(-1, TT.Air);
            emptyColumns++;
            GM.player.pos.X -= 32;
            GM.player.landpos.X -= 32;
            foreach (Enemy e in GM.enemies) e.pos.X -= 32;
            loadTerrain();
        }
        /// <summary>
        /// Once voidsize passes 0.33, each dtiles cell is flagged once and given a countdown. While
        /// running it waits 1 to 59 frames; on the title it waits 40 to 49 minus its row, so lower
        /// rows start sooner and row 14 waits 26 to 35.
        /// </summary>
        public void updateVoid() {
            for (int x=0; x<8;x++)
                for (int y = 0; y < 15; y++) {
                    if (!dtiles[x, y].isBeingSuckedIntoTheBlackHoleOfDoom && GM.voidsize > 0.33) {
                        dtiles[x, y].delay = GM.rand.Next(1, 60);
                        if (GM.gs==GS.Title) dtiles[x, y].delay = GM.rand.Next(40, 50)-y;
                        dtiles[x, y].isBeingSuckedIntoTheBlackHoleOfDoom = true;
                    }
                    // A released tile changes ids 7 to 14 into 9, then spins, moves by vel and
                    // shrinks by desize/500 per frame down to 0; left of x = 32 it vanishes at
                    // once.
                    if (dtiles[x, y].delay <= 0) {
                        if (dtiles[x, y].id >= 7 && dtiles[x, y].id <= 14) dtiles[x, y].id = 9;
                        dtiles[x, y].angle += dtiles[x, y].rotation;
                        dtiles[x, y].pos += dtiles[x, y].vel;
                        dtiles[x, y].scale = Math.Max(dtiles[x, y].scale - dtiles[x, y].desize / 500f, 0);
                        if (dtiles[x, y].pos.X < 32) dtiles[x, y].scale = 0;
                    }
                    else if (GM.voidsize>0.33) {
                        // While running, tiles near the left edge count down twice as fast, so they
                        // wait half as long before flying off.
                        if (GM.gs == GS.Running && dtiles[x, y].pos.X < 128) dtiles[x, y].delay--;
                        // Launch values are re-rolled on every waiting frame, so the tile flies
                        // with those from its last one. vel.X is -2 or -3, and vel.Y would close
                        // on y = 240 over 32 frames. rotation is 2 to 7 and desize 5 to 49.
                        dtiles[x, y].pos.X -= camOff;
                        dtiles[x, y].delay--;
                        dtiles[x, y].vel.X = -GM.rand.Next(2, 4);
                        dtiles[x, y].vel.Y = (240 - dtiles[x, y].pos.Y) / 32f;
                        dtiles[x, y].rotation = GM.rand.Next(2,8);
                        dtiles[x, y].desize = GM.rand.Next(5, 50);
                    }
                }
        }
    }
}
