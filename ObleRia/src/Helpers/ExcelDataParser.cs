/*
 * Loads reference and delivery data from one workbook that is opened when the parser is built and
 * held until Close disposes it. Each list reader asks getExcelData for the named sheet's used
 * block, starting at cell A1, skips row 1 as column titles, and maps each later row by fixed
 * column positions into a new object. Text comes from getExcelstring and is converted with the
 * Utils helpers where a field is numeric or boolean. A missing or empty sheet yields null, and so
 * does any row that throws; otherwise every data row becomes one element, in sheet order. The two
 * stack readers fill a single object instead of a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using SolriFen.Helpers;
using SolriFen.Objects;

namespace ObleRia.Helpers
{
    public class ExcelDataParser
    {
        /// <summary>
        /// Workbook shared by every reader; read all sheets before calling Close, since Close
        /// disposes it.
        /// </summary>
        private XLWorkbook wb;
        /// <summary>
        /// Opens the workbook from the given path at construction; there is no try here, so a load
        /// failure reaches the caller and no parser is created.
        /// </summary>
        public  ExcelDataParser (string file)
            {
		 wb = new XLWorkbook(file);
           }
        /// <summary>
        /// Releases the workbook; no reader guards against a disposed workbook, so call this only
        /// after the last read.
        /// </summary>
        public void Close()
        {
           wb.Dispose();
        }

        /// <summary>
        /// Private holder that pairs a range with its row and column counts, each kept only through
        /// a getter/setter pair.
        /// </summary>
        class ExcelData
        {
            private IXLRange mRange;
            public IXLRange getRange() { return this.mRange; }
            private int mQtyRows;
            public void setRange(IXLRange mRange) { this.mRange = mRange; }
            private int mQtyColumns;

            public int getQtyRows() { return this.mQtyRows; }

            public void setQtyRows(int mQtyRows) { this.mQtyRows = mQtyRows; }

            public int getQtyColumns() { return this.mQtyColumns; }

            public void setQtyColumns(int mQtyColumns) { this.mQtyColumns = mQtyColumns; }
        }
        
        /// <summary>
        /// When no sheet has this name ClosedXML throws; getExcelData catches that and returns
        /// null.
        /// </summary>
        public IXLWorksheet getPageByName(string mName)
        {
			return wb.Worksheet(mName);
        }

		/// <summary>
		/// Gives the 1-based number of the last used row, which is also the row count of a block
		/// that starts at row 1; on a sheet with no used rows LastRowUsed returns null and this
		/// call throws.
		/// </summary>
		public int getRowCount(IXLWorksheet mSheet)
        {
			return mSheet.LastRowUsed().RowNumber();
        }

		/// <summary>
		/// Same as getRowCount but for columns, so the range width reaches the rightmost used cell
		/// in any row.
		/// </summary>
		public int getColumnCount(IXLWorksheet mSheet) 
		{
            return mSheet.LastColumnUsed().ColumnNumber();
		}

		/// <summary>
		/// Reads sheet "Categories": columns 1 to 4 are OutID, Name, Parent_OutID and IsDeleted.
		/// </summary>
		public List<Category> getCategories()
        {            
            List<Category> r = new List<Category>();
            try
            {               
                // The range is anchored at A1, so range-relative Cell(row, col) addresses the same
                // row and column numbers as the sheet.
                IXLRange sheet = getExcelData("Categories");                
                // Null covers both a missing sheet and an empty one; callers see null rather than
                // an empty list.
                if (sheet == null)
                {
                    return null;
                }                
                // RowCount includes the title row, so the loop runs one time fewer than the block
                // height: a last used row of 5 gives i = 0..3 and reads rows 2 to 5, four records;
                // a sheet with only titles gives an empty list.
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    // Each row has its own try so a failing row can be reported before the whole
                    // read is abandoned.
                    try
                    {
                        // Row i + 2 maps i = 0 to sheet row 2, the first row under the titles.
                        Category obj = new Category()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Name = getExcelstring(sheet.Cell(i + 2, 2)),
                            Parent_OutID = getExcelstring(sheet.Cell(i + 2, 3)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        // Writes the exception to the console; this is the only record of which
                        // row failed.
                        System.Console.WriteLine(ex);
                        // One bad row discards every row already read, so the result is either
                        // complete or null.
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            // Reached after the loop, or after the empty outer catch swallows an error raised
            // outside the per-row try; in that second case the rows collected so far are returned.
            return r;
        }
        /// <summary>
        /// Reads sheet "Arts": columns 1 to 5 are OutID, Name, Description, Category_OutID and
        /// IsDeleted.
        /// </summary>
        public List<Art> getArts()
        {
            List<Art> r = new List<Art>();
            try
            {
                IXLRange sheet = getExcelData("Arts");
                if (sheet == null)
                {
                    return null;
                }
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        Art obj = new Art()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Name = getExcelstring(sheet.Cell(i + 2, 2)),
                            Description = getExcelstring(sheet.Cell(i + 2, 3)),
                            Category_OutID = getExcelstring(sheet.Cell(i + 2, 4)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 5)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "ArtChar": columns 1 to 5 are OutID, Name, ArtOutID, NDS and IsDeleted.
        /// </summary>
        public List<ArtChar> getArtChars()
        {
            List<ArtChar> r = new List<ArtChar>();
            try
            {
                IXLRange sheet = getExcelData("ArtChar");
                if (sheet == null)
                {
                    return null;
                }
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        // NDS is converted with stringToDouble here, while the delivery detail
                        // reader converts its NDS column with stringToInt.
                        ArtChar obj = new ArtChar()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Name = getExcelstring(sheet.Cell(i + 2, 2)),
                            ArtOutID = getExcelstring(sheet.Cell(i + 2, 3)),
                            NDS = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 4))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 5)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
            }
            catch
            {
            }
            return r;
        }

        /// <summary>
        /// Reads sheet "Barcodes": there is no OutID column; column 1 is the barcode Value, then
        /// ArtChar_OutID and IsDeleted.
        /// </summary>
        public List<Barcode> getBarcodes()
        {
            List<Barcode> r = new List<Barcode>();
            try
            {
                IXLRange sheet = getExcelData("Barcodes");
                if (sheet == null)
                {
                    return null;
                }
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        // A barcode row links to its art characteristic only through the text in
                        // column 2.
                        Barcode obj = new Barcode()
                        {
                            Value = getExcelstring(sheet.Cell(i + 2, 1)),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i + 2, 2)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 3)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "BuyerCards": columns 1 to 4 are OutID, Barcode, PercentSale as a double and
        /// IsDeleted.
        /// </summary>
        public List<BuyerCard> getBuyerCards()
        {
            List<BuyerCard> r = new List<BuyerCard>();
            try
            {
                IXLRange sheet = getExcelData("BuyerCards");
                if (sheet == null)
                {
                    return null;
                }
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        BuyerCard obj = new BuyerCard()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Barcode = getExcelstring(sheet.Cell(i + 2, 2)),
                            PercentSale = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 3))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "DeliveryReasonCancel": columns 1 to 4 are OutID, Value, WithComment and
        /// IsDeleted, both flags parsed with stringToBool.
        /// </summary>
        public List<DeliveryReasonCancel> getDeliveryReasonsCancel()
        {            
            List<DeliveryReasonCancel> r = new List<DeliveryReasonCancel>();
            try
            {                  
                IXLRange sheet = getExcelData("DeliveryReasonCancel");                
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        DeliveryReasonCancel obj = new DeliveryReasonCancel()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Value = getExcelstring(sheet.Cell(i + 2, 2)),
                            WithComment = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 3))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4)))
                        };
                        r.Add(obj);                       
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "DocStatuses": three columns, OutID, Value and IsDeleted.
        /// </summary>
        public List<DocStatus> getDocStatuses()
        {           
            List<DocStatus> r = new List<DocStatus>();
            try
            {                
                IXLRange sheet = getExcelData("DocStatuses");                
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        DocStatus obj = new DocStatus()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Value = getExcelstring(sheet.Cell(i + 2, 2)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 3))),                            
                        };
                        r.Add(obj);                       
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "PayStatuses", laid out exactly like DocStatuses: OutID, Value, IsDeleted.
        /// </summary>
        public List<PayStatus> getPayStatuses()
        {           
            List<PayStatus> r = new List<PayStatus>();
            try
            {                
                IXLRange sheet = getExcelData("PayStatuses");                
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        PayStatus obj = new PayStatus()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Value = getExcelstring(sheet.Cell(i + 2, 2)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 3))),
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "Prices": columns 1 and 2 are the numeric Value and Sale, column 3 the
        /// ArtChar_OutID it applies to, column 4 IsDeleted.
        /// </summary>
        public List<Price> getPrices()
        {            
            List<Price> r = new List<Price>();
            try
            {                
                IXLRange sheet = getExcelData("Prices");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        Price obj = new Price()
                        {
                            Value = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 1))),
                            Sale = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 2))),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i + 2, 3)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "Properties": six columns, OutID, Name, the IsSelectable and IsTitle flags,
        /// Parent_OutID and IsDeleted.
        /// </summary>
        public List<Property> getProperties()
        {            
            List<Property> r = new List<Property>();
            try
            {               
                IXLRange sheet = getExcelData("Properties");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                  
                    try
                    {
                        Property obj = new Property()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Name = getExcelstring(sheet.Cell(i + 2, 2)),
                            IsSelectable = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 3))),
                            IsTitle = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4))),
                            Parent_OutID = getExcelstring(sheet.Cell(i + 2, 5)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 6)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "PropertyValues": eight columns, the widest list sheet apart from
        /// Deliveries.
        /// </summary>
        public List<PropertyValue> getPropertyValues()
        {            
            List<PropertyValue> r = new List<PropertyValue>();
            try
            {                
                IXLRange sheet = getExcelData("PropertyValues");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        // Each link is read twice, as an integer ID in columns 3 and 5 and as an
                        // OutID text in columns 4 and 6; the two are stored side by side without
                        // being checked against each other.
                        PropertyValue obj = new PropertyValue()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Value = getExcelstring(sheet.Cell(i + 2, 2)),
                            Property_ID = Utils.stringToInt(getExcelstring(sheet.Cell(i + 2, 3))),
                            Property_OutID = getExcelstring(sheet.Cell(i + 2, 4)),
                            ArtChar_ID = Utils.stringToInt(getExcelstring(sheet.Cell(i + 2, 5))),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i + 2, 6)),
                            IsUpdated = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 7))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 8)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "Rests": column 1 is the quantity as a double, columns 2 and 3 the art
        /// characteristic and shop it belongs to, column 4 IsDeleted.
        /// </summary>
        public List<Rest> getRests()
        {            
            List<Rest> r = new List<Rest>();
            try
            {                
                IXLRange sheet = getExcelData("Rests");                
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        Rest obj = new Rest()
                        {
                            Qty = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 1))),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i + 2, 2)),
                            Shop_OutID = getExcelstring(sheet.Cell(i + 2, 3)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4)))
                        };
                        r.Add(obj);                      
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "Shops": columns 1 to 5 are OutID, Name, Address, Information and IsDeleted,
        /// all but the last kept as text.
        /// </summary>
        public List<Shop> getShops()
        {            
            List<Shop> r = new List<Shop>();
            try
            {
                IXLRange sheet = getExcelData("Shops");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                  
                    try
                    {
                        Shop obj = new Shop()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Name = getExcelstring(sheet.Cell(i + 2, 2)),
                            Address = getExcelstring(sheet.Cell(i + 2, 3)),
                            Information = getExcelstring(sheet.Cell(i + 2, 4)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 5)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "Users": columns 1 to 4 are OutID, Name, Password and Barcode as text,
        /// columns 5 to 7 the IsDelivery, IsSeller and IsDeleted flags.
        /// </summary>
        public List<User> getUsers()
        {            
            List<User> r = new List<User>();
            try
            {
                IXLRange sheet = getExcelData("Users");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {      
                    try
                    {
                        User obj = new User()
                        {
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Name = getExcelstring(sheet.Cell(i + 2, 2)),
                            Password = getExcelstring(sheet.Cell(i + 2, 3)),
                            Barcode = getExcelstring(sheet.Cell(i + 2, 4)),
                            IsDelivery = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 5))),
                            IsSeller = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 6))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 7)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }


        /// <summary>
        /// Reads sheet "Deliveries", the widest sheet: columns 1 to 14 fill the initializer, 16 to
        /// 19 are assigned afterwards.
        /// </summary>
        public List<Delivery> getDeliveries()
        {
            List<Delivery> r = new List<Delivery>();
            try
            {
                IXLRange sheet = getExcelData("Deliveries");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        // The three date columns stay as cell text and are not parsed; TypePay in
                        // column 6 and Priority in column 13 go through stringToInt.
                        Delivery obj = new Delivery()
                        {
                            
                            OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Date = getExcelstring(sheet.Cell(i + 2, 2)),
                            DateFrom = getExcelstring(sheet.Cell(i + 2, 3)),
                            DateTo = getExcelstring(sheet.Cell(i + 2, 4)),
                            Number = getExcelstring(sheet.Cell(i + 2, 5)),
                            TypePay = Utils.stringToInt(getExcelstring(sheet.Cell(i + 2, 6))),
                            Barcode = getExcelstring(sheet.Cell(i + 2, 7)),
                            Comment = getExcelstring(sheet.Cell(i + 2, 8)),

                            Address = getExcelstring(sheet.Cell(i + 2, 9)),
                            ClientName = getExcelstring(sheet.Cell(i + 2, 10)),
                            Phones = getExcelstring(sheet.Cell(i + 2, 11)),
                            Email = getExcelstring(sheet.Cell(i + 2, 12)),
                            Priority = Utils.stringToInt(getExcelstring(sheet.Cell(i + 2, 13))),
                            DeviceSN = getExcelstring(sheet.Cell(i + 2, 14))


                        };
                        // Column 15 is not read, so the links start at column 16: user, pay
                        // status, doc status, then IsDeleted in column 19.
                        obj.User_OutID = getExcelstring(sheet.Cell(i + 2, 16));
                        obj.PayStatus_OutID = getExcelstring(sheet.Cell(i + 2, 17));
                        obj.DocStatus_OutID = getExcelstring(sheet.Cell(i + 2, 18));
                        obj.IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 19)));
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "DeliveryDetails": columns 1 and 2 link the line to an art characteristic
        /// and a delivery, columns 3 to 5 are numeric Qty, Price and SumOfSale, column 6 NDS,
        /// column 7 IsDeleted.
        /// </summary>
        public List<DeliveryDetail> getDeliveryDetails()
        {
            List<DeliveryDetail> r = new List<DeliveryDetail>();
            try
            {
                IXLRange sheet = getExcelData("DeliveryDetails");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        DeliveryDetail obj = new DeliveryDetail()
                        {
                            ArtChar_OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Delivery_OutID = getExcelstring(sheet.Cell(i + 2, 2)),                          
                            Qty = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 3))),
                            Price = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 4))),
                            SumOfSale = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 5))),
                            NDS = Utils.stringToInt(getExcelstring(sheet.Cell(i + 2, 6))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 7)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "DeliveryPayments": only three columns, Delivery_OutID, the amount as a
        /// double and TypePay as an integer.
        /// </summary>
        public List<DeliveryPayment> getDeliveryPayments()
        {
            List<DeliveryPayment> r = new List<DeliveryPayment>();
            try
            {
                IXLRange sheet = getExcelData("DeliveryPayments");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        // IsPrepayed is not taken from the sheet; every payment read here is
                        // marked true.
                        DeliveryPayment obj = new DeliveryPayment()
                        {
                            Delivery_OutID = getExcelstring(sheet.Cell(i + 2, 1)),
                            Value = Utils.stringToDouble(getExcelstring(sheet.Cell(i + 2, 2))),
                            TypePay = Utils.stringToInt(getExcelstring(sheet.Cell(i + 2, 3))),
                            IsPrepayed = true
                        };
                        r.Add(obj);                       
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }

        /// <summary>
        /// Reads sheet "DeviceLoadStack" into one Stack whose flags select which data sets to load:
        /// column 1 is DeviceSN, columns 2 to 13 are the Get flags.
        /// </summary>
        public Stack getLoadStack()
        {
            // A single object is reused for all rows; with only the title row it is returned with
            // its default field values.
            Stack r = new Stack();
            try
            {
                IXLRange sheet = getExcelData("DeviceLoadStack");
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                { 
                    try
                    {
                        // Every row overwrites every field, so with several rows only the last
                        // row's device and flags survive.
                        r.DeviceSN = getExcelstring(sheet.Cell(i + 2, 1));
                        r.GetArts = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 2)));
                        r.GetBarcodes = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 3)));
                        r.GetCategories = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4)));
                        r.GetDocStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 5)));
                        r.GetPayStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 6)));
                        r.GetPrices = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 7)));
                        r.GetProperties = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 8)));
                        r.GetPropertyValues = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 9)));
                        r.GetShops = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 10)));
                        r.GetUsers = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 11)));
                        r.GetDeliveryReasonsCancel = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 12)));
                        r.GetImages = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 13)));

                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Reads sheet "DeviceClearStack" the same way as getLoadStack, with columns 2 to 13
        /// setting the matching Clear flags instead of the Get flags.
        /// </summary>
        public Stack getClearStack()
        {
            Stack r = new Stack();
            try
            {                
                IXLRange sheet = getExcelData("DeviceClearStack");                
                if (sheet == null)
                {
                    return null;
                }                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        // As in getLoadStack, later rows overwrite earlier ones and the last data
                        // row decides the result.
                        r.DeviceSN = getExcelstring(sheet.Cell(i + 2, 1));
                        r.ClearArts = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 2)));
                        r.ClearBarcodes = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 3)));
                        r.ClearCategories = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 4)));
                        r.ClearDocStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 5)));
                        r.ClearPayStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 6)));
                        r.ClearPrices = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 7)));
                        r.ClearProperties = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 8)));
                        r.ClearPropertyValues = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 9)));
                        r.ClearShops = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 10)));
                        r.ClearUsers = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 11)));
                        r.ClearDeliveryReasonsCancel = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 12)));
                        r.ClearImages = Utils.stringToBool(getExcelstring(sheet.Cell(i + 2, 13)));
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
            }
            catch
            {
            }
            return r;
        }
        
        
        /// <summary>
        /// Converts a cell to the text every reader parses; it has three outcomes: an empty string
        /// for a null cell, null when reading the value throws, otherwise the value's ToString
        /// text.
        /// </summary>
        public string getExcelstring(IXLCell mCell)
        {
            try
            {
                
                // Gives the parsing helpers a string instead of null when no cell object is passed
                // in.
                if (mCell == null)
                {
                    return "";
                }
                // Uses the value's own ToString, so numbers and dates arrive as whatever text that
                // produces, not as typed values.
                return mCell.Value.ToString();
            }
            catch
            {
                // A failed read returns null, which differs from the null-cell case above.
                return null;
            }
        }

        /// <summary>
        /// The sheet's used rows from the first one (the column titles), 1-based as ClosedXML
        /// counts; null when the workbook has no such sheet or the sheet is empty.
        /// </summary>
        public IXLRange getExcelData(string sheetName)
        {
            // Any failure here, including a missing sheet or the null from LastRowUsed on an empty
            // sheet, is caught and turned into null.
            try
            {
                IXLWorksheet workSheet = getPageByName(sheetName);
                // Spans from A1 to the last used row and column, so blank leading rows or columns
                // are kept and read as data.
                return workSheet.Range(1, 1, getRowCount(workSheet), getColumnCount(workSheet));
            }
            catch
            {
                return null;
            }
        }
       }

}
