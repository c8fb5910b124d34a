/*
 * Looks up a unit identifier typed into the window and shows what the production databases hold
 * about it. The constructor starts StartUp, which connects MesClient and ProductAnalyzeClient on a
 * pool thread and shuts the application down if either connection fails. InvokeSearch runs the
 * queries on a worker thread and fills two lists of key/value rows with colour brushes. It then
 * binds those lists on the UI thread once the worker has finished. The same worker picks a status
 * index, and GetInfoBrush and GetInfoMessage turn it into the banner's colour and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AnalyseToolExtension.Clients;
using AnalyseToolExtension.DataObjects;
using AnalyseToolExtension.Query;

namespace LipsRepairChecker
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// StartUp is async void, so the constructor returns while the connections are still being
        /// made on a pool thread.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            StartUp();
        }

        /// <summary>
        /// An exception from either Connect call comes back through the await into the catch. There
        /// it is shown in a message box and the application is shut down.
        /// </summary>
        private async void StartUp()
        {
            try
            {
                // MesClient connects first, and ProductAnalyzeClient is only reached if that call
                // did not throw.
                await Task.Run(() =>
                {
                    MesClient.Connect();
                    ProductAnalyzeClient.Connect();
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Nem sikerült kapcsolódni az adatbázishoz : {ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                Application.Current.Shutdown();
            }
        }

        private void SearchButton_OnClick(object sender, RoutedEventArgs e)
        {
            InvokeSearch();
        }

        /// <summary>
        /// Only the Return key starts a search, and not while the box is read-only. The event is
        /// not marked handled, so the TextBox still receives every key.
        /// </summary>
        private void UnitIdBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || UnitIdBox.IsReadOnly) return;
            
            InvokeSearch();
        }

        /// <summary>
        /// The result boxes are emptied before anything else, so results from the previous search
        /// disappear even when the new query fails or the input is empty.
        /// </summary>
        private async void InvokeSearch()
        {
            string unitId = string.Empty;

            UnitInfoBox.ItemsSource = null;
            RepairInfoBox.ItemsSource = null;
            // Called from the UI thread, so the delegate runs at once. The text is captured and
            // the box cleared, ready for the next entry.
            Dispatcher.Invoke(() =>
            {
                unitId = UnitIdBox.Text;
                UnitIdBox.Text = string.Empty;
            });
            // The box has already been cleared at this point, so an empty entry leaves both the
            // box and the result lists blank.
            if (string.IsNullOrEmpty(unitId))
            {
                MessageBox.Show("Nincs megadva egységazonosító!", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            // Both lists are filled only inside the worker task and read only after it has been
            // awaited, so no two threads touch them at once.
            var infoList = new List<UnitInfoListBoxItemViewModel>();
            var repairInfoList = new List<UnitInfoListBoxItemViewModel>();

            // The worker blocks on each query's Result. A query failure therefore arrives wrapped
            // in an AggregateException, which is why the catch below uses GetBaseException.
            var search = Task.Run(() =>
            {
                ComplexQuery complexQuery = new ComplexQuery();

                UnitInfo unitInfo = complexQuery.GetUnitInfo(unitId).Result;
                if (!string.IsNullOrEmpty(unitInfo.CarrierId))
                {
                    var carmaInfo = MesQuery.GetCarmaInfo(unitId).Result;
                    // The carrier entry of type n_LIPS_10 is picked from all entries returned
                    // for the unit. Without one, the carrier rows are left out.
                    var lipsCarrier = carmaInfo?.Find(x => x.CarrierIdType == "n_LIPS_10");
                    if (lipsCarrier != null)
                    {
                        infoList.Add(new UnitInfoListBoxItemViewModel()
                        {
                            Key = "Nutzen azonosító",
                            Value = lipsCarrier.CarrierId,
                            ValueBrush = Brushes.Aquamarine
                        });
                        
                        // The scrap row is added only when sub-units come back. If sub-units exist
                        // but none has Scrap set, it reads "0 db".
                        var subunitInfo = MesQuery.GetCarmaSubUnitInfo(lipsCarrier.CarrierId).Result;
                        if (subunitInfo != null && subunitInfo.Count > 0)
                        {
                            infoList.Add(new UnitInfoListBoxItemViewModel()
                            {
                                Key = "Selejtezett darabok száma",
                                Value = $"{subunitInfo.FindAll(su => su.Scrap).Count.ToString()} db",
                                ValueBrush = Brushes.Aquamarine
                            });
                        }

                        // When the carrier id differs from the entered id, unitInfo is replaced by
                        // the carrier's info. Every later row and the banner then describe the
                        // carrier instead of the scanned unit. When the ids match, the second
                        // query is skipped.
                        if (lipsCarrier.CarrierId != unitId)
                        {
                            unitInfo = complexQuery.GetUnitInfo(lipsCarrier.CarrierId).Result;
                        }
                    }
                }
                
                // Only the first WIP entry is shown. Its result picks the brush that colours both
                // WIP rows.
                if (unitInfo.WipInfo != null && unitInfo.WipInfo.Count > 0)
                {
                    SolidColorBrush brush = unitInfo.WipInfo[0].Result switch
                    {
                        UnitState.None => Brushes.Aquamarine,
                        UnitState.Pass => Brushes.LimeGreen,
                        UnitState.Fail => Brushes.Red,
                        UnitState.Scrap => Brushes.Yellow,
                        UnitState.CheckIn => Brushes.DeepSkyBlue,
                        _ => Brushes.Aquamarine
                    };
                    
                    infoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "WIP állomás",
                        Value = $"{unitInfo.WipInfo[0].Equipment}   |   {unitInfo.WipInfo[0].StationDescription}",
                        ValueBrush = brush
                    });

                    // ToString("G") gives the enum member name, which is then upper-cased, for
                    // example Pass becomes "PASS".
                    infoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "WIP állapot",
                        Value = unitInfo.WipInfo[0].Result.ToString("G").ToUpper(),
                        ValueBrush = brush
                    });
                }

                // Same pattern as the WIP block, using the first EVA entry. The three repair rows
                // below are produced only when EvaInfo is non-empty.
                if (unitInfo.EvaInfo != null && unitInfo.EvaInfo.Count > 0)
                {
                    SolidColorBrush brush = unitInfo.EvaInfo[0].Result switch
                    {
                        UnitState.None => Brushes.Aquamarine,
                        UnitState.Pass => Brushes.LimeGreen,
                        UnitState.Fail => Brushes.Red,
                        UnitState.Scrap => Brushes.Yellow,
                        UnitState.CheckIn => Brushes.DeepSkyBlue,
                        _ => Brushes.Aquamarine
                    };
                    
                    infoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "EVA állomás",
                        Value = $"{unitInfo.EvaInfo[0].TestPlanName}   |   {unitInfo.EvaInfo[0].Station}",
                        ValueBrush = brush
                    });
                    
                    infoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "EVA állapot",
                        Value = unitInfo.EvaInfo[0].Result.ToString("G").ToUpper(),
                        ValueBrush = brush
                    });
                    
                    // Counts every failing run of this test plan for the unit's own material. For
                    // example, three matching runs of which two failed with the same material give
                    // "2 db".
                    var aoifails = unitInfo.EvaInfo.FindAll(x => x.TestPlanName == "LACQUERINGAOI_T" 
                                                                 && x.Material == unitInfo.Material
                                                                 && x.Result == UnitState.Fail);
                    repairInfoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "AOI FAIL futások száma",
                        Value = $"{aoifails.Count.ToString()} db",
                        ValueBrush = Brushes.Aquamarine
                    });
                    
                    var aoiFailsAnalysis = unitInfo.EvaInfo.FindAll(x => x.TestPlanName == "LACQUERINGAOI_ANA_T" 
                                                                 && x.Material == unitInfo.Material
                                                                 && x.Result == UnitState.Fail);
                    repairInfoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "Lakk javítások száma",
                        Value = $"{aoiFailsAnalysis.Count.ToString()} db",
                        ValueBrush = Brushes.Aquamarine
                    });
                    
                    // Only this one material number yields BOTTOM. Every other value, including an
                    // empty material, yields TOP.
                    repairInfoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "Lakkozási oldal",
                        Value = unitInfo.Material == "2850528200202" ? "BOTTOM" : "TOP",
                        ValueBrush = Brushes.Aquamarine
                    });
                }

                if (!string.IsNullOrEmpty(unitInfo.Material))
                {
                    infoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "Anyagszám",
                        Value = unitInfo.Material,
                        ValueBrush = Brushes.Aquamarine
                    });
                }
                
                // Description is tested only for null, so an empty description still produces a
                // row, unlike Material above.
                if (unitInfo.Description != null)
                {
                    infoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "Leírás",
                        Value = unitInfo.Description,
                        ValueBrush = Brushes.Aquamarine
                    });
                }
                
                // A WipMama value of None adds no row. Wip gets a semi-transparent blue with alpha
                // 200 of 255, Mama and WipMama get orange, and any other value keeps Aquamarine.
                if (unitInfo.WipMama != UnitStatus.None)
                {
                    SolidColorBrush brush = Brushes.Aquamarine;

                    switch (unitInfo.WipMama)
                    {
                        case UnitStatus.Wip:
                            brush = new SolidColorBrush(Color.FromArgb(200, 0,191,255));
                            break;
                        
                        case UnitStatus.Mama:
                        case UnitStatus.WipMama:
                            brush = new SolidColorBrush(Color.FromArgb(200, 255,120,0));
                            break;
                    }
                    
                    infoList.Add(new UnitInfoListBoxItemViewModel()
                    {
                        Key = "WIP / MAMA",
                        Value = unitInfo.WipMama == UnitStatus.WipMama ? "WIP + MAMA" : unitInfo.WipMama.ToString("G").ToUpper(),
                        ValueBrush = brush
                    });
                }

                // The banner is updated only when at least one of the two lists has entries.
                // Otherwise it keeps whatever the previous search set.
                if ((unitInfo.EvaInfo?.Count > 0 || unitInfo.WipInfo?.Count > 0))
                {
                    // An index of -1 falls through to the default brush and message.
                    int infoIndex = -1;
                        
                    //AOI FAIL
                    if (unitInfo.WipInfo?.FirstOrDefault()?.StationDescription == "AOI" && unitInfo.WipInfo?.FirstOrDefault()?.Result == UnitState.Fail)
                    {
                        infoIndex = 0;
                    }
                        
                    //Passed after repair
                    if (unitInfo.WipInfo?.FirstOrDefault()?.StationDescription == "AOI" && unitInfo.WipInfo?.FirstOrDefault()?.Result == UnitState.Pass)
                    {
                        infoIndex = 1;
                    }
                    
                    //Coatinganalysis pass
                    if (unitInfo.WipInfo?.FirstOrDefault()?.StationDescription == "Coating line analysis" && unitInfo.WipInfo?.FirstOrDefault()?.Result == UnitState.Pass)
                    {
                        infoIndex = 6;
                    }
                    
                    //Coating analysis could not scan
                    if (unitInfo.WipInfo?.FirstOrDefault()?.StationDescription == "Coating line analysis" && unitInfo.WipInfo?.FirstOrDefault()?.Result == UnitState.Fail)
                    {
                        // Sets the same value as the default, so this case shows the default
                        // banner.
                        infoIndex = -1;
                    }
                    
                    //AOI Pass
                    if (unitInfo.WipInfo?.FirstOrDefault()?.StationDescription == "AOI" && unitInfo.WipInfo?.FirstOrDefault()?.Result == UnitState.CheckIn)
                    {
                        infoIndex = 2;
                    }
                        
                    //Curing oven
                    if (unitInfo.WipInfo?.FirstOrDefault()?.StationDescription == "Curing oven")
                    {
                        infoIndex = 4;
                    }

                    //Sent for lacquering
                    if (unitInfo.WipMama == UnitStatus.Wip)
                    {
                        infoIndex = 3;

                        if (unitInfo.Material == "2850528200202")
                        {
                            infoIndex = 5;
                        }
                    }
                    
                    // The worker runs off the UI thread, so the banner controls must be set
                    // through the Dispatcher. The banner therefore changes before the rows are
                    // bound.
                    Dispatcher.Invoke(() =>
                    {
                        InfoBorder.Background = GetInfoBrush(infoIndex);
                        InfoTextBlock.Text = GetInfoMessage(infoIndex);
                    });
                    
                }
            });
            
            try
            {
                // The await resumes on the UI thread. On failure the message is shown and the
                // result lists stay unbound.
                await search;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"A lekérdezés nem sikerült : {ex.GetBaseException().Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            // Rows appear in the order they were added: carrier, scrap count, WIP, EVA, material,
            // description, then WIP / MAMA.
            UnitInfoBox.ItemsSource = infoList;
            RepairInfoBox.ItemsSource = repairInfoList;
        }

        /// <summary>
        /// Indices 1, 2 and 3 share orange, and 5 and 6 share green. Every other value, including
        /// -1, gets Aquamarine. The indices must stay in step with those chosen in InvokeSearch and
        /// with GetInfoMessage.
        /// </summary>
        internal static Brush GetInfoBrush(int index)
        {
            switch (index)
            {
                case 0:
                    return Brushes.DeepSkyBlue;
                case 1:
                case 2:
                case 3:
                    return Brushes.Orange;
                case 4:
                    return Brushes.Red;
                case 5:
                case 6:
                    return Brushes.LimeGreen;
                default:
                    return Brushes.Aquamarine;
            }
        }

        /// <summary>
        /// Uses the same index numbering as GetInfoBrush. Any index without a case, including -1,
        /// gets the default text.
        /// </summary>
        internal static string GetInfoMessage(int index)
        {
            switch (index)
            {
                case 0:
                    return "Lakkjavításra vár";
                case 1:
                    return "AOI Visszamérésre vár";
                case 2:
                    return "AOI mérésre vár";
                case 3:
                    return "Lakkozásra vár";
                case 4:
                    return "Kemence kieső";
                case 5:
                    return "Darabolásra vár";
                case 6:
                    return "Javítva | AOI Visszamérésre vár";
                default:
                    return "Analizátorra vár";
            }
        }
    }

    /// <summary>
    /// A single displayed row: Key is the label, Value the text, and ValueBrush its colour. It has
    /// no change notification, so each search builds new rows instead of updating old ones.
    /// </summary>
    public class UnitInfoListBoxItemViewModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public Brush ValueBrush { get; set; }
    }
}
