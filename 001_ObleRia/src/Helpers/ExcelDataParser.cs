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
        private XLWorkbook wb = new XLWorkbook();
        public  ExcelDataParser (string file)
            {
		 
              
           }
        public void Close()
        {
           
        }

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
        
        public IXLWorksheet getPageByName(string mName)
        {
           
			return null;
        }

		public int getRowCount(IXLWorksheet mSheet)
        {
			
			return 0;
        }

		public int getColumnCount(IXLWorksheet mSheet) 
		{
		
            return 0;
		}

		public List<Category> getCategories()
        {            
            List<Category> r = new List<Category>();
            try
            {               
                IXLWorksheet sheet = getExcelData("Categories");                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        Category obj = new Category()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Name = getExcelstring(sheet.Cell(i, 1)),
                            Parent_OutID = getExcelstring(sheet.Cell(i, 2)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<Art> getArts()
        {
            List<Art> r = new List<Art>();
            try
            {
                IXLWorksheet sheet = getExcelData("Arts");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        Art obj = new Art()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Name = getExcelstring(sheet.Cell(i, 1)),
                            Description = getExcelstring(sheet.Cell(i, 2)),
                            Category_OutID = getExcelstring(sheet.Cell(i, 3)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 4)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
                if (sheet == null)
                {
                    return null;
                }
            }
            catch
            {
            }
            return r;
        }
        public List<ArtChar> getArtChars()
        {
            List<ArtChar> r = new List<ArtChar>();
            try
            {
                IXLWorksheet sheet = getExcelData("ArtChar");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        ArtChar obj = new ArtChar()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Name = getExcelstring(sheet.Cell(i, 1)),
                            ArtOutID = getExcelstring(sheet.Cell(i, 2)),
                            NDS = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 3))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 4)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
                if (sheet == null)
                {
                    return null;
                }
            }
            catch
            {
            }
            return r;
        }

        public List<Barcode> getBarcodes()
        {
            List<Barcode> r = new List<Barcode>();
            try
            {
                IXLWorksheet sheet = getExcelData("Barcodes");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        Barcode obj = new Barcode()
                        {
                            Value = getExcelstring(sheet.Cell(i, 0)),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i, 1)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 2)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
                if (sheet == null)
                {
                    return null;
                }
            }
            catch
            {
            }
            return r;
        }
        public List<BuyerCard> getBuyerCards()
        {
            List<BuyerCard> r = new List<BuyerCard>();
            try
            {
                IXLWorksheet sheet = getExcelData("BuyerCards");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {
                    try
                    {
                        BuyerCard obj = new BuyerCard()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Barcode = getExcelstring(sheet.Cell(i, 1)),
                            PercentSale = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 2))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }
                }
                if (sheet == null)
                {
                    return null;
                }
            }
            catch
            {
            }
            return r;
        }
        public List<DeliveryReasonCancel> getDeliveryReasonsCancel()
        {            
            List<DeliveryReasonCancel> r = new List<DeliveryReasonCancel>();
            try
            {                  
                IXLWorksheet sheet = getExcelData("DeliveryReasonCancel");                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        DeliveryReasonCancel obj = new DeliveryReasonCancel()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Value = getExcelstring(sheet.Cell(i, 1)),
                            WithComment = Utils.stringToBool(getExcelstring(sheet.Cell(i, 2))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3)))
                        };
                        r.Add(obj);                       
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<DocStatus> getDocStatuses()
        {           
            List<DocStatus> r = new List<DocStatus>();
            try
            {                
                IXLWorksheet sheet = getExcelData("DocStatuses");                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        DocStatus obj = new DocStatus()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Value = getExcelstring(sheet.Cell(i, 1)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 2))),                            
                        };
                        r.Add(obj);                       
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<PayStatus> getPayStatuses()
        {           
            List<PayStatus> r = new List<PayStatus>();
            try
            {                
                IXLWorksheet sheet = getExcelData("PayStatuses");                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        PayStatus obj = new PayStatus()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Value = getExcelstring(sheet.Cell(i, 1)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 2))),
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<Price> getPrices()
        {            
            List<Price> r = new List<Price>();
            try
            {                
                IXLWorksheet sheet = getExcelData("Prices");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        Price obj = new Price()
                        {
                            Value = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 0))),
                            Sale = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 1))),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i, 2)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<Property> getProperties()
        {            
            List<Property> r = new List<Property>();
            try
            {               
                IXLWorksheet sheet = getExcelData("Properties");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                  
                    try
                    {
                        Property obj = new Property()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Name = getExcelstring(sheet.Cell(i, 1)),
                            IsSelectable = Utils.stringToBool(getExcelstring(sheet.Cell(i, 2))),
                            IsTitle = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3))),
                            Parent_OutID = getExcelstring(sheet.Cell(i, 4)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 5)))
                        };
                        r.Add(obj);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<PropertyValue> getPropertyValues()
        {            
            List<PropertyValue> r = new List<PropertyValue>();
            try
            {                
                IXLWorksheet sheet = getExcelData("PropertyValues");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        PropertyValue obj = new PropertyValue()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Value = getExcelstring(sheet.Cell(i, 1)),
                            Property_ID = Utils.stringToInt(getExcelstring(sheet.Cell(i, 2))),
                            Property_OutID = getExcelstring(sheet.Cell(i, 3)),
                            ArtChar_ID = Utils.stringToInt(getExcelstring(sheet.Cell(i, 4))),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i, 5)),
                            IsUpdated = Utils.stringToBool(getExcelstring(sheet.Cell(i, 6))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 7)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<Rest> getRests()
        {            
            List<Rest> r = new List<Rest>();
            try
            {                
                IXLWorksheet sheet = getExcelData("Rests");                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        Rest obj = new Rest()
                        {
                            Qty = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 0))),
                            ArtChar_OutID = getExcelstring(sheet.Cell(i, 1)),
                            Shop_OutID = getExcelstring(sheet.Cell(i, 2)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3)))
                        };
                        r.Add(obj);                      
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<Shop> getShops()
        {            
            List<Shop> r = new List<Shop>();
            try
            {
                IXLWorksheet sheet = getExcelData("Shops");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                  
                    try
                    {
                        Shop obj = new Shop()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Name = getExcelstring(sheet.Cell(i, 1)),
                            Address = getExcelstring(sheet.Cell(i, 2)),
                            Information = getExcelstring(sheet.Cell(i, 3)),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 4)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<User> getUsers()
        {            
            List<User> r = new List<User>();
            try
            {
                IXLWorksheet sheet = getExcelData("Users");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {      
                    try
                    {
                        User obj = new User()
                        {
                            OutID = getExcelstring(sheet.Cell(i, 0)),
                            Name = getExcelstring(sheet.Cell(i, 1)),
                            Password = getExcelstring(sheet.Cell(i, 2)),
                            Barcode = getExcelstring(sheet.Cell(i, 3)),
                            IsDelivery = Utils.stringToBool(getExcelstring(sheet.Cell(i, 4))),
                            IsSeller = Utils.stringToBool(getExcelstring(sheet.Cell(i, 5))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 6)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }


        public List<Delivery> getDeliveries()
        {
            List<Delivery> r = new List<Delivery>();
            try
            {
                IXLWorksheet sheet = getExcelData("Deliveries");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        Delivery obj = new Delivery()
                        {
                            
                            OutID = getExcelstring(sheet.Cell(i, 0 )),
                            Date = getExcelstring(sheet.Cell(i, 1)),
                            DateFrom = getExcelstring(sheet.Cell(i, 2)),
                            DateTo = getExcelstring(sheet.Cell(i, 3)),
                            Number = getExcelstring(sheet.Cell(i, 4)),
                            TypePay = Utils.stringToInt(getExcelstring(sheet.Cell(i, 5 ))),
                            Barcode = getExcelstring(sheet.Cell(i, 6 )),
                            Comment = getExcelstring(sheet.Cell(i, 7)),

                            Address = getExcelstring(sheet.Cell(i, 8)),
                            ClientName = getExcelstring(sheet.Cell(i, 9)),
                            Phones = getExcelstring(sheet.Cell(i, 10)),
                            Email = getExcelstring(sheet.Cell(i, 11)),
                            Priority = Utils.stringToInt(getExcelstring(sheet.Cell(i, 12 ))),
                            DeviceSN = getExcelstring(sheet.Cell(i, 13))


                        };
                        obj.Email = getExcelstring(sheet.Cell(i, 14 ));                        
                        obj.User_OutID = getExcelstring(sheet.Cell(i, 15));
                        obj.PayStatus_OutID = getExcelstring(sheet.Cell(i, 16));
                        obj.DocStatus_OutID = getExcelstring(sheet.Cell(i, 17));
                        obj.IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 18)));
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<DeliveryDetail> getDeliveryDetails()
        {
            List<DeliveryDetail> r = new List<DeliveryDetail>();
            try
            {
                IXLWorksheet sheet = getExcelData("DeliveryDetails");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        DeliveryDetail obj = new DeliveryDetail()
                        {
                            ArtChar_OutID = getExcelstring(sheet.Cell(i, 0)),
                            Delivery_OutID = getExcelstring(sheet.Cell(i, 1)),                          
                            Qty = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 2))),
                            Price = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 3))),
                            SumOfSale = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 4))),
                            NDS = Utils.stringToInt(getExcelstring(sheet.Cell(i, 5))),
                            IsDeleted = Utils.stringToBool(getExcelstring(sheet.Cell(i, 6)))
                        };
                        r.Add(obj);                        
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public List<DeliveryPayment> getDeliveryPayments()
        {
            List<DeliveryPayment> r = new List<DeliveryPayment>();
            try
            {
                IXLWorksheet sheet = getExcelData("DeliveryPayments");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                   
                    try
                    {
                        DeliveryPayment obj = new DeliveryPayment()
                        {
                            Delivery_OutID = getExcelstring(sheet.Cell(i, 0)),
                            Value = Utils.stringToDouble(getExcelstring(sheet.Cell(i, 1))),
                            TypePay = Utils.stringToInt(getExcelstring(sheet.Cell(i, 2))),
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
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }

        public Stack getLoadStack()
        {
            Stack r = new Stack();
            try
            {
                IXLWorksheet sheet = getExcelData("DeviceLoadStack");
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                { 
                    try
                    {
                        r.DeviceSN = getExcelstring(sheet.Cell(i, 0));
                        r.GetArts = Utils.stringToBool(getExcelstring(sheet.Cell(i, 1)));
                        r.GetBarcodes = Utils.stringToBool(getExcelstring(sheet.Cell(i, 2)));
                        r.GetCategories = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3)));
                        r.GetDocStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i, 4)));
                        r.GetPayStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i, 5)));
                        r.GetPrices = Utils.stringToBool(getExcelstring(sheet.Cell(i, 6)));
                        r.GetProperties = Utils.stringToBool(getExcelstring(sheet.Cell(i, 7)));
                        r.GetPropertyValues = Utils.stringToBool(getExcelstring(sheet.Cell(i, 8)));
                        r.GetShops = Utils.stringToBool(getExcelstring(sheet.Cell(i, 9)));
                        r.GetUsers = Utils.stringToBool(getExcelstring(sheet.Cell(i, 10)));
                        r.GetDeliveryReasonsCancel = Utils.stringToBool(getExcelstring(sheet.Cell(i, 11)));
                        r.GetImages = Utils.stringToBool(getExcelstring(sheet.Cell(i, 12)));

                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        public Stack getClearStack()
        {
            Stack r = new Stack();
            try
            {                
                IXLWorksheet sheet = getExcelData("DeviceLoadStack");                
                for (int i = 0; i < sheet.RowCount() - 1; i++)
                {                    
                    try
                    {
                        r.DeviceSN = getExcelstring(sheet.Cell(i, 0));
                        r.ClearArts = Utils.stringToBool(getExcelstring(sheet.Cell(i, 1)));
                        r.ClearBarcodes = Utils.stringToBool(getExcelstring(sheet.Cell(i, 2)));
                        r.ClearCategories = Utils.stringToBool(getExcelstring(sheet.Cell(i, 3)));
                        r.ClearDocStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i, 4)));
                        r.ClearPayStatuses = Utils.stringToBool(getExcelstring(sheet.Cell(i, 5)));
                        r.ClearPrices = Utils.stringToBool(getExcelstring(sheet.Cell(i, 6)));
                        r.ClearProperties = Utils.stringToBool(getExcelstring(sheet.Cell(i, 7)));
                        r.ClearPropertyValues = Utils.stringToBool(getExcelstring(sheet.Cell(i, 8)));
                        r.ClearShops = Utils.stringToBool(getExcelstring(sheet.Cell(i, 9)));
                        r.ClearUsers = Utils.stringToBool(getExcelstring(sheet.Cell(i, 10)));
                        r.ClearDeliveryReasonsCancel = Utils.stringToBool(getExcelstring(sheet.Cell(i, 11)));
                        r.ClearImages = Utils.stringToBool(getExcelstring(sheet.Cell(i, 12)));
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                        return null;
                    }                    
                }
                if (sheet == null)
                {
                    return null;
                }                
            }
            catch
            {
            }
            return r;
        }
        
        
        public string getExcelstring(IXLCell mCell)
        {
            try
            {
                
                if (mCell == null)
                {
                    return "";
                }
                return mCell.Value.ToString();
            }
            catch
            {
                return null;
            }
        }

        public IXLWorksheet getExcelData(string sheetName)
        {
            try
            {
                // create a new XML document
                System.Xml.XmlDocument mDocument = new System.Xml.XmlDocument();

                mDocument.Load("test");
                XLWorkbook wb = new XLWorkbook("WorkBook");

                IXLWorksheet workSheet;
                workSheet = wb.Worksheet(sheetName);

                if (workSheet == null)
                {
                    return null;
                }  
             
                // Find the area to bring back data from - first row, first column to
                // last row, last column of range returned
                int firstRow = 1;
                int firstColumn = 0;
                int lastRow = workSheet.LastRowUsed().RowNumber();
                int lastColumn = workSheet.LastColumnUsed().ColumnNumber();
                int rows = lastRow - firstRow + 1;
                int columns = lastColumn - firstColumn + 1;

                // Create a list of cells to hold the data
                List<IXLCell> resultCells = new List<IXLCell>(rows * columns);

                // Loop and read the cells


                for (int row = firstRow; row <= lastRow; row++)
                {
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {                        
                            IXLCell cell = workSheet.Row(row).Cell(column);
                            resultCells.Add(cell);
                        
                    }
                }
                

                IXLRange range = workSheet.Range(firstRow, firstColumn, rows, columns);

                return workSheet;

            }
            catch
            {
                return null;
            }
        }
       
       }

}
