-- The print page's tables, with a small sample. start.sh loads this file once, into a new database.

create table hospital (
    ho_code text primary key, ho_name text, ho_address text, ho_phone text,
    currancy text, coinnotation text);

create table patient (
    pt_no text primary key, rp_cslno text, ptc_title text, ptc_ptname text, firstname text,
    ptmiddlename text, ptlastname text, ptc_sex text, ptd_dob date, ptd_date timestamp not null default now(),
    blgroup text, ptc_nationality text, marritalstatus text, ptc_fathername text,
    ptc_loadd1 text, ptc_loadd2 text, ptc_loadd3 text, ptc_loadd4 text, ptc_lopin text, ptc_lophone text, ptc_mobile text,
    ptc_pradd1 text, ptc_pradd2 text, ptc_pradd3 text, ptc_pradd4 text, ptc_pradd5 text, prpin text, prphone text,
    region text, fax text, ptc_email text, nextofkin text, kinrelation text, religion text, occupation text,
    ptdesignation text, employeeid text, refdoctor text, reffrom text,
    ptc_type text, ptc_desc text, ptc_pancard text, ptc_recordprint text not null default 'N');

create table visit (
    vs_cslno text primary key, pt_no text not null references patient, visitdatetime timestamp,
    visittype text, tokenno text, doctorname text, dpc_desc text);

create table insurance (
    ins_cslno text primary key, pt_no text not null references patient,
    inscompany text, ins_policyno text, poc_name text);

create table op_bill (
    op_cslno text primary key, op_no text, pt_no text not null references patient,
    vs_cslno text references visit, ins_cslno text references insurance, opd_date timestamp not null,
    opccacr text, cu_code text, cuc_name text, sc_code text, cnc_desc text, usc_name text,
    print_count int not null default 0);

create table op_bill_item (
    op_cslno text not null references op_bill, pc_code text, pcc_desc text, pdc_alias text, pdc_desc text,
    rpn_qty numeric, groamt numeric, rpn_disamt numeric, rpn_deduct numeric, rpn_copayment numeric,
    rpn_netamt numeric, cramt numeric, rpn_ptpayable numeric, rpc_scheme text);

create table counter_bill (
    bm_no text, pt_no text not null references patient, ho_code text, bmc_cacr text, ouc_desc text,
    bmd_date timestamp, pc_code text, typ text, pdc_desc text,
    qty numeric, gross numeric, dis numeric, net numeric, refund numeric, usc_name text);

insert into hospital values ('H01', 'City Care Hospital', '12 Hospital Road, Kochi', '0484 2345678', 'Rupees', 'Paise');

insert into patient (pt_no, rp_cslno, ptc_title, ptc_ptname, firstname, ptmiddlename, ptlastname, ptc_sex, ptd_dob, ptd_date,
    blgroup, ptc_nationality, marritalstatus, ptc_fathername, ptc_loadd1, ptc_loadd2, ptc_loadd3, ptc_lopin, ptc_lophone, ptc_mobile,
    ptc_pradd1, ptc_pradd2, ptc_pradd3, ptc_pradd4, ptc_pradd5, prpin, region, ptc_email, nextofkin, kinrelation, prphone,
    religion, occupation, employeeid, refdoctor, ptc_type, ptc_desc, ptc_pancard)
values
    ('P1001', 'R1001', 'Mr.', 'Anil', 'Anil', 'K', 'Kumar', 'M', '1985-04-10', '2026-11-20 10:15',
     'B+', 'Indian', 'Married', 'Krishnan', '14 MG Road', 'Ernakulam', 'Kerala', '682011', '0484 2211334', '9847012345',
     'Infopark', '22 Lake View', 'Kakkanad', 'Kochi', 'Kerala', '682030', 'Kochi', 'anil@example.com', 'Latha', 'Wife', '9847054321',
     'Hindu', 'Engineer', 'E-204', 'Dr. Joseph', 'R', 'General', 'ABCDE1234F'),
    ('P1002', 'R1002', 'Ms.', 'Meera', '', null, 'Nair', 'F', '1992-09-02', '2026-12-01 09:00',
     'O+', 'Indian', 'Single', 'Gopal', '5 Beach Road', null, null, '682001', null, '9895011122',
     null, '5 Beach Road', 'Fort Kochi', null, null, '682001', 'Kochi', null, null, null, null,
     null, 'Teacher', null, null, 'C', 'General', null);

insert into visit values ('V5001', 'P1001', '2026-12-05 09:30', 'New', '12', 'Dr. Ravi Menon', 'General Medicine');

insert into insurance values ('I01', 'P1001', 'Star Health', 'SH-778899', 'Family Floater');

insert into op_bill (op_cslno, op_no, pt_no, vs_cslno, ins_cslno, opd_date, opccacr, cu_code, cuc_name, sc_code, cnc_desc, usc_name)
values ('B9001', 'OP/26/0001', 'P1001', 'V5001', 'I01', '2026-12-05 10:00', 'Credit', 'C01', 'Star Health TPA', 'SC1', 'OP Counter 1', 'admin');

insert into op_bill_item values
    ('B9001', 'CON', 'Consultation', 'CN01', 'Consultation - General Medicine', 1, 500, 0, 50, 0, 500, 450, 50, 'Y'),
    ('B9001', 'LAB', 'Laboratory', 'LB01', 'Complete Blood Count', 1, 300, 30, 0, 27, 270, 243, 27, 'Y'),
    ('B9001', 'LAB', 'Laboratory', 'LB07', 'Vitamin D', 1, 1200, 0, 0, 0, 1200, 0, 1200, 'N');

insert into counter_bill values
    ('000101', 'P1001', 'H01', 'Cash', 'Main Laboratory', '2026-12-05 10:20', 'LAB', 'Laboratory', 'Lipid Profile', 1, 650, 50, 600, 0, 'admin'),
    ('000102', 'P1001', 'H01', 'Cash', 'Main Laboratory', '2026-12-05 10:25', 'LAB', 'Laboratory', 'HbA1c <6.5 target', 1, 450, 0, 450, 0, 'admin'),
    ('000201', 'P1001', 'H01', 'Credit', 'Radiology', '2026-12-08 11:00', 'RAD', 'Radiology', 'Chest X-Ray', 1, 800, 0, 800, 0, 'admin'),
    ('000301', 'P1002', 'H01', 'Cash', 'Pharmacy', '2026-12-10 16:45', 'PHA', 'Pharmacy', 'Paracetamol 500mg', 10, 20, 0, 20, 0, 'admin');
