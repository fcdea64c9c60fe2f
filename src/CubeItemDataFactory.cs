/*
 * Turns a piece type plus flip and rotation into a CubeItemData shape. Row and Col give the
 * bounding box, and Datas lists Row*Col cells row by row from the top, with 1 where the piece
 * covers a cell and 0 where it does not. Each rotate step turns the shape 90 degrees clockwise.
 * flip is read only for _2_3_corner and _Z, where it gives the left-right mirror image. Symmetric
 * shapes share layouts across rotations, and every call builds new lists.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// 积木数据工厂类
    /// </summary>
    public class CubeItemDataFactory
    {
        /// <summary>
        /// rotate is expected in 0..3. For the straight pieces and _2_2_corner, _2_3_corner and _Z,
        /// any other value matches no branch and leaves Row, Col and Datas unset. _3_3_corner and
        /// _T send any value other than 0, 1 or 2 to their last layout. A CubeType with no case
        /// gets only CubeType set.
        /// </summary>
        public CubeItemData CreateCubeItemData(CubeType t, bool flip, int rotate)
        {
            var data = new CubeItemData();
            data.CubeType = t;
            switch (t)
            {
                // A single cell looks the same at every rotation and flip, so both are ignored.
                case CubeType._1x1:

                    data.Row = 1;
                    data.Col = 1;
                    data.Datas = new List<int>()
                    {
                        1
                    };
                    break;
                // Straight pieces have two orientations with the same all-ones cells: even
                // rotations lie flat as one row and odd rotations stand as one column.
                case CubeType._1x2:

                    if (rotate == 0 || rotate == 2)
                    {
                        data.Row = 1;
                        data.Col = 2;
                        data.Datas = new List<int>()
                        {
                            1,1
                        };
                    }else if (rotate == 1 || rotate == 3)
                    {
                        // rotate 1 or 3 stands the bar on end as 2 rows of 1 column, and Datas
                        // stays two ones.
                        data.Row = 2;
                        data.Col = 1;
                        data.Datas = new List<int>()
                        {
                            1,1
                        };
                    }

                    break;
                // Same even/odd rule as _1x2, with three cells.
                case CubeType._1x3:
                    
                    if (rotate == 0 || rotate == 2)
                    {
                        data.Row = 1;
                        data.Col = 3;
                        data.Datas = new List<int>()
                        {
                            1,1,1
                        };
                    }else if (rotate == 1 || rotate == 3)
                    {
                        data.Row = 3;
                        data.Col = 1;
                        data.Datas = new List<int>()
                        {
                            1,1,1
                        };
                    }
                    break;
                // Same even/odd rule as _1x2, with four cells.
                case CubeType._1x4:
                    
                    if (rotate == 0 || rotate == 2)
                    {
                        data.Row = 1;
                        data.Col = 4;
                        data.Datas = new List<int>()
                        {
                            1,1,1,1
                        };
                    }else if (rotate == 1 || rotate == 3)
                    {
                        data.Row = 4;
                        data.Col = 1;
                        data.Datas = new List<int>()
                        {
                            1,1,1,1
                        };
                    }
                    break;
                // Same even/odd rule as _1x2, with five cells; this is the longest side any shape
                // here reaches.
                case CubeType._1x5:
                    
                    if (rotate == 0 || rotate == 2)
                    {
                        data.Row = 1;
                        data.Col = 5;
                        data.Datas = new List<int>()
                        {
                            1,1,1,1,1
                        };
                    }else if (rotate == 1 || rotate == 3)
                    {
                        data.Row = 5;
                        data.Col = 1;
                        data.Datas = new List<int>()
                        {
                            1,1,1,1,1
                        };
                    }
                    break;
                // Square blocks look the same after any turn or mirror, so rotate and flip are
                // ignored; Datas holds Row*Col ones, 4 here.
                case CubeType._2x2:
                    data.Row = 2;
                    data.Col = 2;
                    data.Datas = new List<int>()
                    {
                        1,1,1,1
                    };
                    break;
                // Three rows by three columns with all nine cells filled, again independent of
                // rotate and flip.
                case CubeType._3x3:
                    data.Row = 3;
                    data.Col = 3;
                    data.Datas = new List<int>()
                    {
                        1,1,1,
                        1,1,1,
                        1,1,1
                    };
                    break;
                // Three of the four cells are filled. The empty cell moves clockwise with each
                // step: bottom-left at 0, top-left at 1, top-right at 2 and bottom-right at 3.
                case CubeType._2_2_corner:
                    
                    if (rotate == 0)
                    {
                        data.Row = 2;
                        data.Col = 2;
                        data.Datas = new List<int>()
                        {
                            1,1,
                            0,1
                        };
                    }else if (rotate == 1)
                    {
                        data.Row = 2;
                        data.Col = 2;
                        data.Datas = new List<int>()
                        {
                            0,1,
                            1,1
                        };
                    }else if (rotate == 2)
                    {
                        data.Row = 2;
                        data.Col = 2;
                        data.Datas = new List<int>()
                        {
                            1,0,
                            1,1
                        };
                    }else if (rotate == 3)
                    {
                        data.Row = 2;
                        data.Col = 2;
                        data.Datas = new List<int>()
                        {
                            1,1,
                            1,0
                        };
                    }
                    break;
                // An L of four cells whose bounding box is 3x2 at even rotations and 2x3 at odd
                // ones. flip chooses between two mirror-image sets of layouts.
                case CubeType._2_3_corner:
                    
                    // Flipped rotate 0 is the unflipped rotate 0 mirrored left to right: a left
                    // column with the top arm pointing right, instead of a right column with the
                    // arm pointing left.
                    if (flip == true)
                    {
                        if (rotate == 0)
                        {
                            data.Row = 3;
                            data.Col = 2;
                            data.Datas = new List<int>()
                            {
                                1,1,
                                1,0,
                                1,0
                            };
                        }else if (rotate == 1)
                        {
                            // One clockwise step from flipped rotate 0: the left column becomes
                            // the top row 1,1,1, and the top-right cell lands at the right end of
                            // the bottom row, giving 1,1,1 / 0,0,1.
                            data.Row = 2;
                            data.Col = 3;
                            data.Datas = new List<int>()
                            {
                                1,1,1,
                                0,0,1
                            };
                        }else if (rotate == 2)
                        {
                            data.Row = 3;
                            data.Col = 2;
                            data.Datas = new List<int>()
                            {
                                0,1,
                                0,1,
                                1,1
                            };
                        }else if (rotate == 3)
                        {
                            data.Row = 2;
                            data.Col = 3;
                            data.Datas = new List<int>()
                            {
                                1,0,0,
                                1,1,1
                            };
                        }
                    }
                    else
                    {
                        // Unflipped layouts: a right-hand column with the top arm pointing left,
                        // turned clockwise at each step.
                        if (rotate == 0)
                        {
                            data.Row = 3;
                            data.Col = 2;
                            data.Datas = new List<int>()
                            {
                                1,1,
                                0,1,
                                0,1
                            };
                        }else if (rotate == 1)
                        {
                            data.Row = 2;
                            data.Col = 3;
                            data.Datas = new List<int>()
                            {
                                0,0,1,
                                1,1,1
                            };
                        }else if (rotate == 2)
                        {
                            data.Row = 3;
                            data.Col = 2;
                            data.Datas = new List<int>()
                            {
                                1,0,
                                1,0,
                                1,1
                            };
                        }else if (rotate == 3)
                        {
                            data.Row = 2;
                            data.Col = 3;
                            data.Datas = new List<int>()
                            {
                                1,1,1,
                                1,0,0
                            };
                        }
                    }
                    break;
                // A 3x3 box holding a row of three and a column of three that share a corner. The
                // shared corner moves clockwise: top-right at 0, bottom-right at 1, bottom-left at
                // 2, and top-left at 3 or any other value.
                case CubeType._3_3_corner:
                    
                    if (rotate == 0)
                    {
                        data.Row = 3;
                        data.Col = 3;
                        data.Datas = new List<int>()
                        {
                            1,1,1,
                            0,0,1,
                            0,0,1
                        };
                    }else if (rotate == 1)
                    {
                        data.Row = 3;
                        data.Col = 3;
                        data.Datas = new List<int>()
                        {
                            0,0,1,
                            0,0,1,
                            1,1,1
                        };
                    }else if (rotate == 2)
                    {
                        data.Row = 3;
                        data.Col = 3;
                        data.Datas = new List<int>()
                        {
                            1,0,0,
                            1,0,0,
                            1,1,1
                        };
                    }else
                    {
                        data.Row = 3;
                        data.Col = 3;
                        data.Datas = new List<int>()
                        {
                            1,1,1,
                            1,0,0,
                            1,0,0
                        };
                    }
                    break;
                // The Z and its mirror image repeat after a half turn, so rotations 0 and 2 share
                // a layout, as do 1 and 3.
                case CubeType._Z:
                    
                    // flip true gives 0,1,1 / 1,1,0, the left-right mirror of the unflipped 1,1,0
                    // / 0,1,1.
                    if (flip == true)
                    {
                        if (rotate == 0 || rotate == 2)
                        {
                            data.Row = 2;
                            data.Col = 3;
                            data.Datas = new List<int>()
                            {
                                0,1,1,
                                1,1,0
                            };
                        }else if (rotate == 1 || rotate == 3)
                        {
                            data.Row = 3;
                            data.Col = 2;
                            data.Datas = new List<int>()
                            {
                                1,0,
                                1,1,
                                0,1
                            };
                        }
                    }
                    else
                    {
                        if (rotate == 0 || rotate == 2)
                        {
                            data.Row = 2;
                            data.Col = 3;
                            data.Datas = new List<int>()
                            {
                                1,1,0,
                                0,1,1
                            };
                        }else if (rotate == 1 || rotate == 3)
                        {
                            // Turning 1,1,0 / 0,1,1 clockwise gives the 3x2 layout 0,1 / 1,1 /
                            // 1,0.
                            data.Row = 3;
                            data.Col = 2;
                            data.Datas = new List<int>()
                            {
                                0,1,
                                1,1,
                                1,0
                            };
                        }
                    }
                    break;
                // A T of four cells; flip is ignored because the shape is its own mirror image.
                // The stem points down at 0, left at 1, up at 2, and right at 3 or any other
                // value.
                case CubeType._T:
                    
                    if (rotate == 0)
                    {
                        data.Row = 2;
                        data.Col = 3;
                        data.Datas = new List<int>()
                        {
                            1,1,1,
                            0,1,0
                        };
                    }else if (rotate == 1)
                    {
                        data.Row = 3;
                        data.Col = 2;
                        data.Datas = new List<int>()
                        {
                            0,1,
                            1,1,
                            0,1
                        };
                    }else if (rotate == 2)
                    {
                        data.Row = 2;
                        data.Col = 3;
                        // The trailing comma after the last row is allowed in a C# collection
                        // initializer and adds no element, so the list still holds six cells.
                        data.Datas = new List<int>()
                        {
                            0,1,0,
                            1,1,1,
                        };
                    }else
                    {
                        data.Row = 3;
                        data.Col = 2;
                        data.Datas = new List<int>()
                        {
                            1,0,
                            1,1,
                            1,0
                        };
                    }
                    break;
            }
            // A new CubeItemData and new lists are built on every call, so no two callers share a
            // shape instance.
            return data;
        }
    }
}
