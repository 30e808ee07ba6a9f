/*
 * Bridges a ProSim simulator connection and an MCP panel on a serial port, and shows each watched
 * value in a grid. The constructor builds a fixed list of entries, each a ProSim dataref name
 * paired with a panel code, and binds that list to the grid. Connecting to ProSim starts
 * FillTableWorker, which registers a DataRef for each name the simulator knows. Their change
 * events refresh the grid and forward indicator and analog values to the panel. Text from the
 * panel is split by commands.process: header 8 entries set switches or step analog values in the
 * simulator, and header 3 records the panel's init reply. _dataRefList is locked where the SDK and
 * serial handlers search or change it, and statusChecker pings the panel every second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using ProSimSDK;

namespace MCPConnector
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Serial side of the bridge: it opens the chosen port and raises OnData when the panel
        /// sends text, and every write to the panel in this form goes through it.
        /// </summary>
        public SerialDevices comDevices;
        /// <summary>
        /// Simulator side of the bridge. A disconnect replaces it with a fresh instance, so its
        /// onConnect and onDisconnect handlers must be attached again each time one is created.
        /// </summary>
        public ProSimConnect proSimConnection;

        /// <summary>
        /// The watched entries in grid order, where each entry's Index is its row number. The
        /// serial and SDK handlers lock on it while they look up or change entries.
        /// </summary>
        public List<DataRefItem> _dataRefList;
        /// <summary>
        /// Builds outgoing panel strings with send and splits incoming serial text into CommandItem
        /// entries with process.
        /// </summary>
        public Commands commands;
        /// <summary>
        /// Stamped when the panel port is opened and sent its start command; it holds
        /// DateTime.MinValue until then.
        /// </summary>
        public static DateTime mcp_init_time;
        /// <summary>
        /// Stamped when the panel answers with header 3 and the text ATTACHING CALLBACKS!; it holds
        /// DateTime.MinValue until then.
        /// </summary>
        public static DateTime mcp_init_resp;
        public Form1()
        {
            // Creates proSimBinding with typeof(DataRefItem) as its data source, which gives the
            // empty list that the loop below appends to.
            InitializeComponent();
            commands = new Commands();
            _dataRefList = new List<DataRefItem>();
            // Each entry pairs a simulator dataref name with a panel code and an IsFromMCP flag;
            // the 1000-series codes cover the five analog windows.
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_COURSE1",
                },
                MCPCode = "1000",
                IsFromMCP = false

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_SPEED",
                },
                MCPCode = "1001",
                IsFromMCP = false

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_HEADING",
                },
                MCPCode = "1002",
                IsFromMCP = false

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_ALT",
                },
                MCPCode = "1003",
                IsFromMCP = false

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_COURSE2",
                },
                MCPCode = "1005",
                IsFromMCP = false

            });

            // N_MCP_SPEED shares panel code 1001 with V_MCP_SPEED. DataRef_onDataChange forwards
            // numerical values with header 7, the same as analog ones.
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.numerical.N_MCP_SPEED",
                },
                MCPCode = "1001",
                IsFromMCP = false

            });

            // The same five analog names appear again here with 3000-series codes and IsFromMCP
            // true, so each of those names has two entries in the list.
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_COURSE1",
                },
                MCPCode = "3000",
                IsFromMCP = true

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_SPEED",
                },
                MCPCode = "3001",
                IsFromMCP = true

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_HEADING",
                },
                MCPCode = "3002",
                IsFromMCP = true

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_ALT",
                },
                MCPCode = "3003",
                IsFromMCP = true

            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.analog.V_MCP_COURSE2",
                },
                MCPCode = "3005",
                IsFromMCP = true

            });
            // indicators
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_N1",
                },
                MCPCode = "1",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_SPEED",
                },
                MCPCode = "2",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_VNAV",
                },
                MCPCode = "3",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_LVLCHANGE",
                },
                MCPCode = "4",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_HDG_SEL",
                },
                MCPCode = "5",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_LNAV",
                },
                MCPCode = "6",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_VORLOC",
                },
                MCPCode = "7",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_APP",
                },
                MCPCode = "8",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_ALT_HOLD",
                },
                MCPCode = "9",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_VS",
                },
                MCPCode = "10",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_CMD_A",
                },
                MCPCode = "11",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_CMD_B",
                },
                MCPCode = "12",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_CWS_A",
                },
                MCPCode = "13",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_CWS_B",
                },
                MCPCode = "14",
                IsFromMCP = false
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.indicators.I_MCP_AT",
                },
                MCPCode = "16",
                IsFromMCP = false
            });


            // switches
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_FD1",
                },
                MCPCode = "2000",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_AT",
                },
                MCPCode = "2001",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_N1",
                },
                MCPCode = "2002",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_SPEED",
                },
                MCPCode = "2003",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_CO",
                },
                MCPCode = "2004",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_SPEED_INT",
                },
                MCPCode = "2005",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_VNAV",
                },
                MCPCode = "2006",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_LEVEL_CHANGE",
                },
                MCPCode = "2007",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_HDG_SEL",
                },
                MCPCode = "2008",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_LNAV",
                },
                MCPCode = "2009",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_VORLOC",
                },
                MCPCode = "2010",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_APP",
                },
                MCPCode = "2011",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_ALT_HOLD",
                },
                MCPCode = "2012",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_ALT_INT",
                },
                MCPCode = "2013",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_VS",
                },
                MCPCode = "2014",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_CMD_A",
                },
                MCPCode = "2015",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_CMD_B",
                },
                MCPCode = "2016",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_CWS_A",
                },
                MCPCode = "2017",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_CWS_B",
                },
                MCPCode = "2018",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_AP_DISENGAGE",
                },
                MCPCode = "2019",
                IsFromMCP = true
            });
            _dataRefList.Add(new MCPDataRefItem
            {
                DataRefDescription = new DataRefDescription
                {
                    Name = "system.switches.S_MCP_FD2",
                },
                MCPCode = "2020",
                IsFromMCP = true
            });
            // proSimBinding.Add returns the position of the new item. The list starts empty and
            // entries go in list order, so the first entry (COURSE1, code 1000) gets 0 and each
            // later entry the next number, which matches its place in _dataRefList.
            foreach(DataRefItem dataRef in _dataRefList)
            {
                // The grid shows the dataref name as the description until FillTableWorker swaps
                // in the simulator's own description.
                dataRef.DataRefDescription.Description = dataRef.DataRefDescription.Name;
                dataRef.Index = proSimBinding.Add(dataRef);
            }

            proSimDataView.DataSource = proSimBinding;
            // Rebinds the grid to _dataRefList itself. The order is the same, so the Index values
            // taken above stay valid as row numbers for ResetItem and Rows[].
            proSimBinding.DataSource = _dataRefList;
            // The disconnect branch of proSimConnect_Click repeats these three lines for the
            // replacement instance it creates.
            proSimConnection = new ProSimConnect();
            proSimConnection.onConnect += ProSimConnection_onConnect;
            proSimConnection.onDisconnect += ProSimConnection_onDisconnect;
            comDevices = new SerialDevices();
            // The port list control goes to SerialDevices. mcpConnect_Click expects the items in
            // that list to be SerialDevice objects.
            comDevices.UIElement = mcpPortList;
            comDevices.OnData += SerialDevices_OnData;
            // Both links start out shown as Disconnected. comDevices is assigned before this call,
            // and the method also checks it for null.
            UpdateStatusLabel();

            mcp_init_time = DateTime.MinValue;
            mcp_init_resp = DateTime.MinValue;
            // Starts the ping loop, which never returns.
            statusChecker.RunWorkerAsync();
        }
        /// <summary>
        /// Toggles the panel link. On connect it sends the start command and stamps mcp_init_time.
        /// When the simulator is already connected, it also pushes current indicator values with
        /// header 6 and analog values with header 7, so the panel starts out in step.
        /// </summary>
        private void mcpConnect_Click(object sender, EventArgs e)
        {
            if (comDevices.IsConnected)
            {
                comDevices.Disconnect();
            }
            else
            {
                // A null selection, as when no port is chosen, leaves the link closed and only
                // refreshes the labels.
                var device = mcpPortList.SelectedItem as SerialDevice;
                if (device != null)
                {
                    try
                    {
                        comDevices.Connect(device);
                        // The start command is sent right after the port opens, before any value
                        // is pushed.
                        comDevices.Write("2,START;");
                        mcp_init_time = DateTime.Now;
                        if (proSimConnection.isConnected)
                        {
                            foreach (var dataRef in _dataRefList)
                            {
                                // Only names containing indicators or analog are pushed here, so
                                // switches and the numerical speed entry are not sent at connect
                                // time.
                                if (dataRef.DataRefDescription.Name.Contains("indicators"))
                                {
                                    // Entries without a DataRef, because the simulator lacks the
                                    // name or registration has not run yet, are skipped, as are
                                    // entries flagged IsFromConnector.
                                    if (dataRef.DataRef != null && !dataRef.IsFromConnector)
                                    {
                                        CommandItem commandItem = new CommandItem();
                                        commandItem.Header = "6";
                                        commandItem.Type = dataRef.Code;
                                        commandItem.Value = dataRef.DataRef.value.ToString();
                                        comDevices.Write(commands.send(commandItem));

                                    }
                                }
                                else if (dataRef.DataRefDescription.Name.Contains("analog"))
                                {
                                    if (dataRef.DataRef != null && !dataRef.IsFromConnector)
                                    {
                                        CommandItem commandItem = new CommandItem();
                                        commandItem.Header = "7";
                                        commandItem.Type = dataRef.Code;
                                        commandItem.Value = dataRef.DataRef.value.ToString();
                                        comDevices.Write(commands.send(commandItem));

                                    }
                                }


                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception from opening the port or from the writes above is shown in
                        // full. The labels are still refreshed below.
                        MessageBox.Show(ex.ToString());
                    }
                }
            }
            UpdateStatusLabel();
        }

        /// <summary>
        /// Toggles the simulator link using the host typed in proSimHost. The labels refresh here,
        /// and again whenever the SDK raises onConnect or onDisconnect.
        /// </summary>
        private void proSimConnect_Click(object sender, EventArgs e)
        {
            if (!proSimConnection.isConnected)
            {
                try
                {
                    proSimConnection.Connect(proSimHost.Text, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error connecting to ProSim System: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // Disconnects by disposing the whole connection and building a new one. The
                // handlers are attached again; without them, later connects would neither update
                // the labels nor fill the table.
                proSimConnection.Dispose();
                proSimConnection = new ProSimConnect();
                proSimConnection.onConnect += ProSimConnection_onConnect;
                proSimConnection.onDisconnect += ProSimConnection_onDisconnect;

            }
            UpdateStatusLabel();
        }



        /// <summary>
        /// Called on the UI thread through Invoke in ProSimConnection_onConnect, while the
        /// registration itself runs on FillTableWorker.
        /// </summary>
        private void FillDataRefTable()
        {
            FillTableWorker.RunWorkerAsync();
        }


        /// <summary>
        /// Runs for each registered DataRef on the SDK's thread. It finds the entry that holds that
        /// DataRef and stores the value as text with a timestamp. It then queues a grid refresh on
        /// the UI thread and sends indicator values with header 6, or analog and numerical values
        /// with header 7, to the panel.
        /// </summary>
        private void DataRef_onDataChange(DataRef dataRef)
        {

            // The grid refresh and BeginInvoke below need a live form, so callbacks that arrive
            // after closing are dropped.
            if (this.IsDisposed)
            {
                return;
            }
            var dataRefName = dataRef.name;
            DataRefItem itemToUpdate;
            lock (_dataRefList)
            {
                // An entry's DataRef is null until the table worker has registered it, or when the
                // sim has no such name.
                if (!_dataRefList.Exists(tmp => tmp.DataRef?.name == dataRefName))
                {
                    return;
                }
                // Find returns the first entry in list order whose DataRef carries this name.
                itemToUpdate = _dataRefList.Find(tmp => tmp.DataRef?.name == dataRefName);
            }
            // A null simulator value is stored as null rather than as text.
            itemToUpdate.Value = dataRef.value?.ToString();
            itemToUpdate.LastUpdated = DateTime.Now;
            
            // The grid belongs to the UI thread; the SDK calls this from its own.
            this.BeginInvoke(new MethodInvoker(delegate ()
            {
                // ResetItem takes Index as the row number, which holds only while the grid stays
                // bound to _dataRefList in construction order.
                proSimBinding.ResetItem(itemToUpdate.Index);
                if (itemToUpdate.Name.Contains("indicators"))
                {
                    // A value of "1" marks a lit indicator in green.
                    if (itemToUpdate.Value == "1")
                    {
                        proSimDataView.Rows[itemToUpdate.Index].Cells[valueDataGridViewTextBoxColumn.Index].Style = new DataGridViewCellStyle
                        {
                            BackColor = System.Drawing.Color.Green
                        };
                    }
                    else
                    {
                        proSimDataView.Rows[itemToUpdate.Index].Cells[valueDataGridViewTextBoxColumn.Index].Style = new DataGridViewCellStyle
                        {
                            BackColor = System.Drawing.Color.White
                        };
                    }
                }
            }));
            // Forwarding to the panel runs on the SDK thread and does not wait for the grid
            // refresh queued above.
            if (itemToUpdate.Name.Contains("indicators"))
            {
                if (_dataRefList.Exists(tmp => tmp.DataRef?.name == itemToUpdate.Name))
                {
                    // The header picks the kind of panel field: 6 here for indicators and 7 below
                    // for analog and numerical windows. Type carries an entry's Code and Value
                    // carries the text stored above.
                    CommandItem commandItem = new CommandItem();
                    commandItem.Header = "6";
                    commandItem.Type = _dataRefList.Find(tmp => tmp.DataRef?.name == itemToUpdate.Name && !itemToUpdate.IsFromConnector).Code;
                    commandItem.Value = itemToUpdate.Value;

                    comDevices.Write(commands.send(commandItem));
                }
            }
            else if (itemToUpdate.Name.Contains("analog") || itemToUpdate.Name.Contains("numerical"))
            {
                if (_dataRefList.Exists(tmp => tmp.DataRef?.name == itemToUpdate.Name))
                {
                    CommandItem commandItem = new CommandItem();
                    commandItem.Header = "7";
                    commandItem.Type = _dataRefList.Find(tmp => tmp.DataRef?.name == itemToUpdate.Name && !itemToUpdate.IsFromConnector).Code;
                    commandItem.Value = itemToUpdate.Value;

                    comDevices.Write(commands.send(commandItem));
                }
            }
        }

        /// <summary>
        /// Mirrors both link states into the status strip and the buttons. The host box and the
        /// port list are disabled while their link is open. This method touches controls, so
        /// callers on other threads go through Invoke.
        /// </summary>
        private void UpdateStatusLabel()
        {
            if (proSimConnection.isConnected)
            {
                proSimStatusLabel.Text = "Connected";
                proSimStatusLabel.ForeColor = System.Drawing.Color.Green;
                proSimConnect.Text = "Disconnect";
                proSimHost.Enabled = false;
            }
            else
            {
                proSimStatusLabel.Text = "Disconnected";
                proSimStatusLabel.ForeColor = System.Drawing.Color.Red;
                proSimConnect.Text = "Connect";
                proSimHost.Enabled = true;

            }
            if (comDevices != null && comDevices.IsConnected)
            {
                mcpStatusLabel.Text = "Connected";
                mcpStatusLabel.ForeColor = System.Drawing.Color.Green;
                mcpConnect.Text = "Disconnect";
                mcpPortList.Enabled = false;
            }
            else
            {
                mcpStatusLabel.Text = "Disconnected";
                mcpStatusLabel.ForeColor = System.Drawing.Color.Red;
                mcpConnect.Text = "Connect";
                mcpPortList.Enabled = true;
            }
        }

        /// <summary>
        /// Handles text from the panel. It reads everything buffered on the port, adds its length
        /// to the device's ReceivedBytes, and acts on each parsed command. Header 8 entries carry a
        /// panel code and a value, which either set a switch or step an analog value in the
        /// simulator.
        /// </summary>
        private void SerialDevices_OnData(object sender, EventArgs e)
        {
            
            // sender must be the SerialDevice that raised OnData; any other type makes this cast
            // throw.
            var device = (SerialDevice)sender;

            // ReadExisting returns whatever text is buffered at this moment, which may hold
            // several commands or only part of one; commands.process gets it as is.
            var data = device.Port.ReadExisting();

            if (string.IsNullOrEmpty(data))
                return;
            
            // Counts characters as returned by ReadExisting.
            device.ReceivedBytes += data.Length;

            foreach (var cmdItem in commands.process(data))
            {
                if (cmdItem.Header == "8")
                {
                    // No break follows a match, so every entry with a matching Code and a DataRef
                    // is visited.
                    foreach (var dataRef in _dataRefList)
                    {
                        // DataRef is null until the sim is connected, or when the sim has no such name.
                        if (dataRef.Code == cmdItem.Type && dataRef.DataRef != null)
                        {
                            var name = dataRef.DataRef.name;
                            bool valueHasChanged = false;
                            // A switch value that does not parse as an integer is skipped, and the
                            // rest of the list is still visited.
                            if (name.Contains("switch"))
                            {
                                lock (_dataRefList)
                                {
                                    if (int.TryParse(cmdItem.Value, out int parsedValue))
                                    {
                                        // The parsed number is written straight to the DataRef,
                                        // and the item's Value text for the grid is then copied
                                        // from it.
                                        dataRef.DataRef.value = parsedValue;
                                        valueHasChanged = true;
                                    }
                                    // Leaving with continue still releases the lock, because lock
                                    // exits through a finally block.
                                    if (!valueHasChanged)
                                        continue;
                                    dataRef.Value = dataRef.DataRef.value.ToString();
                                    this.BeginInvoke(new MethodInvoker(delegate ()
                                    {
                                        proSimBinding.ResetItem(dataRef.Index);
                                    }));
                                }
                                
                            }

                            // Analog values are stepped relative to the simulator's current value;
                            // the panel's number is not set as the value.
                            if (name.Contains("analog"))
                            {
                                lock (_dataRefList)
                                {
                                    // The sim's value may not be an int, and is null until its first
                                    // value arrives, when the turn is skipped.
                                    if (dataRef.DataRef.value == null)
                                        continue;
                                    // If the value is a double, Convert.ToInt32 rounds to the
                                    // nearest integer with halves going to even, so 12.5 becomes
                                    // 12.
                                    int valueToSet = Convert.ToInt32(dataRef.DataRef.value);
                                    // Altitude steps by 100 and every other analog value by 1; for
                                    // example, an ALT value of 10000 with a panel value of 1
                                    // becomes 10100.
                                    int valueToAdd = (name.Contains("ALT")) ? 100 : 1;

                                    // Only 1 and -1 change the number. Any other panel value
                                    // writes the current number back unchanged.
                                    if (cmdItem.Value == "1")
                                    {
                                        valueToSet = valueToSet + valueToAdd;
                                    }

                                    else if (cmdItem.Value == "-1")
                                    {
                                        valueToSet = valueToSet - valueToAdd;
                                    }

                                    // Course and heading wrap into 0 to 359. For example, 359 plus
                                    // 1 gives 360 and becomes 0, and 0 minus 1 gives -1 and
                                    // becomes 359. Speed and altitude have no bounds here.
                                    if (name.Contains("COURSE") || name.Contains("HEADING"))
                                    {
                                        if (valueToSet < 0)
                                        {
                                            valueToSet = valueToSet + 360;
                                        }
                                        if (valueToSet >= 360)
                                        {
                                            valueToSet = valueToSet - 360;
                                        }
                                    }

                                    dataRef.DataRef.value = valueToSet;
                                    this.BeginInvoke(new MethodInvoker(delegate ()
                                    {
                                        proSimBinding.ResetItem(dataRef.Index);
                                    }));
                                }
                                
                            }
                        }
                    }
                }
                if (cmdItem.Header == "3")
                {
                    // Only this exact text stamps mcp_init_resp.
                    if (cmdItem.Value == "ATTACHING CALLBACKS!")
                    {
                        mcp_init_resp = DateTime.Now;
                    }
                }
            }
        }

        private void ProSimConnection_onDisconnect()
        {
            // Invoke blocks the SDK thread until the UI thread has refreshed the labels.
            this.Invoke(new MethodInvoker(delegate ()
            {
                UpdateStatusLabel();
            }));
        }

        private void ProSimConnection_onConnect()
        {
            this.Invoke(new MethodInvoker(delegate ()
            {
                UpdateStatusLabel();
            }));
            // Starts FillTableWorker from the UI thread after the labels show Connected.
            // RunWorkerAsync throws if the worker is still busy from an earlier connect.
            this.Invoke(new MethodInvoker(FillDataRefTable));
        }

        /// <summary>
        /// Matches each entry's name against the simulator's dataref descriptions. An entry with no
        /// match gets a null DataRef. Otherwise a new DataRef is created, hooked to
        /// DataRef_onDataChange, stored on the entry along with the simulator's description, and
        /// registered.
        /// </summary>
        private void FillTableWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Copied into an array once, so both searches below scan the same snapshot.
            var descriptions = proSimConnection.getDataRefDescriptions().ToArray();
            foreach (var item in _dataRefList)
            {

                if (!Array.Exists(descriptions,
                    element => element.Name == item.DataRefDescription.Name
                    ))
                {
                    item.DataRef = null;
                    continue;
                }
                var description = Array.Find(descriptions,
                    element => element.Name == item.DataRefDescription.Name
                    );

                // Each entry gets its own DataRef, so a name listed twice is registered twice.
                var refItem = new DataRef(item.DataRefDescription.Name, 100, proSimConnection, false);
                // The handler is attached before Register, so values delivered once registration
                // starts find it in place.
                refItem.onDataChange += DataRef_onDataChange;
                item.DataRef = refItem;
                // Replaces the placeholder description set in the constructor with the simulator's
                // own description.
                item.DataRefDescription = description;
                refItem.Register();
            }
        }

        /// <summary>
        /// Never returns. While the panel link is open it writes a ping every second; while the
        /// link is closed the loop only sleeps.
        /// </summary>
        private void statusChecker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (comDevices.IsConnected)
                {
                    comDevices.Write("0,PING,1;");
                }
                Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// The four misc buttons write fixed raw strings to the panel, with no header.
        /// </summary>
        private void misc_cmd_1_Click(object sender, EventArgs e)
        {
            comDevices.Write("-111");
        }

        private void misc_cmd_2_Click(object sender, EventArgs e)
        {
            comDevices.Write("-1");
        }

        private void misc_cmd_3_Click(object sender, EventArgs e)
        {
            comDevices.Write("-11111");
        }

        private void misc_cmd_4_Click(object sender, EventArgs e)
        {
            comDevices.Write("-9999");
        }

        private void displayBrightness_Scroll(object sender, EventArgs e)
        {
            // Sends header 11 with the slider position, 0 to 15 as set in the designer; position 7
            // sends 11,7;.
            comDevices.Write("11," + displayBrightness.Value.ToString() + ";");
        }

        private void backlightBrightness_Scroll(object sender, EventArgs e)
        {
            // Sends header 12 with the backlight slider position, 0 to 255, so full brightness
            // sends 12,255;.
            comDevices.Write("12," + backlightBrightness.Value.ToString() + ";");
        }
    }
}
